/*
 * Command codes sent to the Combox, backed by long because values such as 0x80000001 and
 * 0xC0000002 exceed the int range.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    internal enum Command : long
    {
        Registration = 0x80000001,

        Unregistration = 0xC0000002,

        Get = 0x80000003,

        Set = 0x80000004,

        /// <summary>
        /// Small codes such as this one leave the top bits clear, unlike Get or Registration.
        /// </summary>
        EnableDataTransfer = 0x5,

        PingStatus = 0x40000007,

        GetDbPassword = 0x40000008,

        SelectDbConfiguration = 0x9,

        OverTheAirUpdateStatus = 0xA,

        GetLimits = 0xC0000006,

        ControlLogging = 0xB,

        LoadLoggedData = 0xC,
    }
}
