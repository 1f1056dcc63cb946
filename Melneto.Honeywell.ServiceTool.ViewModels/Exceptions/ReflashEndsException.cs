using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Exceptions
{
    /// <summary>
    /// Ends a firmware update without an error, e.g. when the user cancels it
    /// </summary>
    public class ReflashEndsException : Exception
    {
    }
}
