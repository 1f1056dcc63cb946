/*
 * Logging parameters as read back, extended with a timestamp.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class RecievedDataLoggingParameters : DataLoggingParameters
    {

        public DateTime TimeStamp { get; set; }
    }
}
