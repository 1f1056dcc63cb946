/*
 * Identifies one of three dialog buttons: negative, positive or neutral.
 */
namespace Droid.Views
{
    public enum DialogButtonType
    {
        Negative,
        Positive,
        Neutral,
    }
}
