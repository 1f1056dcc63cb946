/*
 * Decodes a hex command-result string into status flags and an optional error. Bits 7, 6 and 5 of
 * the first byte give fault, busy and data-not-completed. Only when the fault bit is set is the
 * second byte read as an ErrorType.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    internal class CommandResult
    {
        public ErrorType? Error { get; internal set; }
        public bool CommandFault { get; internal set; }
        public bool Busy { get; internal set; }
        public bool DataNotCompleted { get; internal set; }

        /// <summary>
        /// Private, so instances come only from CreateFromCmdRes.
        /// </summary>
        private CommandResult() { }

        public static CommandResult CreateFromCmdRes(string cmdRes)
        {
            var response = new CommandResult();
            var cmdResBytes = cmdRes.GetByteArrayFromHexString(4);
            response.CommandFault = cmdResBytes[0].GetBitValue(7);
            response.Busy = cmdResBytes[0].GetBitValue(6);
            response.DataNotCompleted = cmdResBytes[0].GetBitValue(5);
            if (response.CommandFault)
            {
                // Codes that are not defined ErrorType members fall back to ComboxBadCommand, so
                // Error is never null when CommandFault is true.
                if (System.Enum.IsDefined(typeof(ErrorType), cmdResBytes[1]))
                {
                    response.Error = (ErrorType)cmdResBytes[1];
                }
                else
                {
                    response.Error = ErrorType.ComboxBadCommand;
                }

            }
            return response;
        }
    }
}
