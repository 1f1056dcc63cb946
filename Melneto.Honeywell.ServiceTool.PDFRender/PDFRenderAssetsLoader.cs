/*
 * Reads a file embedded in this assembly as a resource and returns its full contents as a byte
 * array.
 */
using System;
using System.IO;
using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFRenderAssetsLoader
{
    private Assembly FileAssembly => GetType().GetTypeInfo().Assembly;

    /// <summary>
    /// A resource name is this namespace's Assets folder plus the file name, so img_logo.png
    /// becomes Melneto.Honeywell.ServiceTool.PDFRender.Assets.img_logo.png.
    /// </summary>
    private string FilePath => "Melneto.Honeywell.ServiceTool.PDFRender.Assets.{0}";

    internal byte[] GetFileData(string filename)
    {
        // GetManifestResourceStream returns null for an unknown name, and CopyTo then throws.
        using (var stream = FileAssembly.GetManifestResourceStream(string.Format(FilePath, filename)))
        {
            using (var memStream = new MemoryStream())
            {
                stream.CopyTo(memStream);

                return memStream.ToArray();
            }
        }
    }
}
