using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Exceptions
{
    /// <summary>
    /// The connection to the Combox was lost during a firmware update
    /// </summary>
    public class ComboxLostConnectionException : Exception
    {
    }
}
