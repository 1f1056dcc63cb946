/*
 * A rectangle in page points whose Y and Height can change as space is used. The constructor takes
 * height before width.
 */
namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFLocation
{
    internal int X { get; private set; }
    internal int Y { get; set; }
    internal int Height { get; set; }
    internal int Width { get; private set; }
    internal int Bottom => Y + Height;

    internal PDFLocation(int x, int y, int height, int width)
    {
        X = x;
        Y = y;
        Height = height;
        Width = width;
    }
}
