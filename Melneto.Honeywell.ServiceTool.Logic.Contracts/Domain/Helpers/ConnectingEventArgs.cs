/*
 * Event data that exposes a read-only error code string.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers
{
    internal class ConnectingEventArgs : EventArgs
    {
        public string ErrorCode { get; }
    }
}
