/*
 * Names four font weight variants, from Book through Bold.
 */
namespace Droid.Controls
{
    public enum FontStyle
    {
        Book,
        Light,
        Medium,
        Bold
    }
}
