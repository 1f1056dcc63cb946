using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    /// <summary>
    /// The numeric value is the one-byte Action parameter. Renumbering or reordering members
    /// changes what is sent. default(ControlLoggingAction) is BeginStop.
    /// </summary>
    internal enum ControlLoggingAction
    {
        /// <summary>
        /// 1 byte, Action parameter
        /// Start Logging if Logging not running
        /// Restart Logging if Logging not yet completed
        /// Terminate existing task and returns error CommandBusy
        /// </summary>
        BeginStop = 0,
        /// <summary>
        /// No response data, Forces a restart of the Logging
        /// </summary>
        Start = 1,
        /// <summary>
        /// 1 byte Length of File name
        /// Variable length File name (max. 160 byte / 160 character) - relative path under Folder comWIZE-X/Chart
        /// 2 byte, Logging progress 0...8000
        /// Fetch state of file generating, status will be asked once the File is in Status COMPLETED
        /// File generation map
        /// Logging progress 0...6002 ==> "Generating TXT file"
        /// Logging progress 6003....8000 ==> "Generating .CSV file";
        /// </summary>
        ReadStatus = 2,
        /// <summary>
        /// No further response data, Terminates logging
        /// </summary>
        Stop = 3
    }
}
