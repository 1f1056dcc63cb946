namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public enum BlobStorageMode
    {
        /// <summary>
        /// Only these three values are distinct; every other member is an alias of ProductFiles or
        /// UserFiles, so a switch holds one case per value and ToString may print any alias.
        /// </summary>
        ProductFiles,
        UserFiles,
        Temp,

        // the files of the initial database archive (manuals, firmware, translations)
        AppData = ProductFiles,
        Full = ProductFiles,
        BlobsOnly = ProductFiles,
        ManualFiles = ProductFiles,
        AbsolutePath = ProductFiles,
        ByFilePath = ProductFiles,
        Production = ProductFiles,
        DataRoot = ProductFiles,
        LocalCache = ProductFiles,
        MachineSpecific = ProductFiles,
        ReadWrite = ProductFiles,

        // the technician's own files (photos, videos, thumbnails)
        UsersFiles = UserFiles,
        Local = UserFiles,
        Documents = UserFiles,
        MaintenanceThumbnailImages = UserFiles
    }
}
