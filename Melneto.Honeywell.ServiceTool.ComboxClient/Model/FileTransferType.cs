using System;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    /// <summary>
    /// The values are explicit type codes with gaps at 3 and 6 to 11. Keep each number explicit.
    /// default(FileTransferType) is FileTransferDisabled.
    /// </summary>
    internal enum FileTransferType
    {
        /// <summary>
        ///  No file transfer active, no response message
        /// </summary>
        FileTransferDisabled = 0,
        /// <summary>
        ///  Type 1: Transfer Combox firmware file
        /// </summary>
        ComboxFw = 1,
        /// <summary>
        ///  Type 2: receive Licence file from Comwize
        /// Will be deleted with deactivating file transfer
        /// </summary>
        LicenceFile = 2,
        /// <summary>
        ///  Type 4: Transfer End Device firmware file
        /// Will be deleted with deactivating file transfer
        /// </summary>
        EndDeviceFw = 4,
        /// <summary>
        ///  Type 5: Fetch Logging file from Combox
        /// filetype "TXT"
        /// File will get generated with first Read command on this type
        /// File Deletion will happen automatically after filetransfer has stopped.
        /// Also recommended to call Logging Start with Requestype 0x1 to wipe the cached data of previous logging
        /// </summary>
        LoggingFile = 5,
        /// <summary>
        ///  Type 12: Generating logging file in .csv format
        /// File will be deleted with unregister to logging data
        /// </summary>
        LoggingFileCSV = 12
    }
}
