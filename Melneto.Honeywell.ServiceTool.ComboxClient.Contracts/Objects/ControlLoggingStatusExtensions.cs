/*
 * Converts a control logging status into the operation status that has the same name.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public static class ControlLoggingStatusExtensions
    {
        public static DataLoggingOperationStatus ToDataLoggingOperationStatus(this ControlLoggingStatus status)
        {
            switch (status)
            {
                case ControlLoggingStatus.Off: return DataLoggingOperationStatus.Off;
                case ControlLoggingStatus.On: return DataLoggingOperationStatus.On;
                case ControlLoggingStatus.Busy: return DataLoggingOperationStatus.Busy;
                case ControlLoggingStatus.Paused: return DataLoggingOperationStatus.Paused;
                // Only Off, On, Busy and Paused have a counterpart, so Fast, Slow or any undefined
                // value throws InvalidOperationException and callers must screen these out first.
                default: throw new InvalidOperationException();
            }
        }
    }
}
