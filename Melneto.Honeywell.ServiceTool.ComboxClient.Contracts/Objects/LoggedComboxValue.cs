/*
 * One logged sample: a raw integer value and its timestamp, tied to a recipe by RcpPid.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    public class LoggedComboxValue
    {
        public DateTime Timestamp { get; set; }
        public int Value { get; set; }
        public int RcpPid { get; set; }
    }
}
