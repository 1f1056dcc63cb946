/*
 * Holds two static string fields whose values are their own names; for example, NavigationMode
 * holds "NavigationMode".
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests
{
    public class NavigationRequestBy
    {

        public NavigationRequestBy()
        {

        }

        public static string NavigationMode = nameof(NavigationMode);
        public static string ClearBackStack = nameof(ClearBackStack);
    }
}
