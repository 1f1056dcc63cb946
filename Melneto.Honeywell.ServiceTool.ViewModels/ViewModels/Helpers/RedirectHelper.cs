/*
 * Stores a service id and a maintenance operation context in static fields, so one screen can set
 * them and another can read them later. Each getter hands back the stored value and resets the
 * field to -1 or null, so a value can be read only once per set.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Helpers
{
    static class RedirectHelper
    {
        /// <summary>
        /// -1 is what GetServiceId returns when nothing has been set since the last read.
        /// </summary>
        private static int _serviceId = -1;
        private static OperationContextRequestBy2 _operationRequestBy;

        public static void SetServiceId(int serviceId)
        {
            _serviceId = serviceId;
        }
        
        public static void SetMaintenanceOperationContext(OperationContextRequestBy2 requestBy)
        {
            _operationRequestBy = requestBy;
        }
       
        public static int GetServiceId()
        {
            int result = _serviceId;

            _serviceId = -1;

            return result;
        }
        
        public static OperationContextRequestBy2 GetMaintenanceOperationContext()
        {
            OperationContextRequestBy2 result = _operationRequestBy;

            _operationRequestBy = null;

            return result;
        }
    }
}
