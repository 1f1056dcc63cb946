/*
 * Lists six distinct folder kinds and then alias names that each equal one of them, so an alias
 * and its target are the same value at run time.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public enum SystemFolderType
    {
        /// <summary>
        /// ApplicationData is 0 and the next five take 1 through 5 in order; no alias below adds a
        /// seventh value.
        /// </summary>
        ApplicationData,
        ProductDatabaseFiles,
        UserDatabaseFiles,
        PublicData,
        ApplicationTemporarilyData,
        PrivateData,

        // the app's private files
        UserProfileFolder = ApplicationData,
        /// <summary>
        /// Every alias from here through Attachments, along with UserProfileFolder above, equals
        /// ApplicationData, so a switch on this enum can hold only one case for them.
        /// </summary>
        Root = ApplicationData,
        Assets = ApplicationData,
        CacheDirectory = ApplicationData,
        ResourcesDirectory = ApplicationData,
        Documents = ApplicationData,
        LocalAppData = ApplicationData,
        LocalApplicationData = ApplicationData,
        AppBase = ApplicationData,
        Attachments = ApplicationData,
        /// <summary>
        /// These two map to their own distinct values, not to ApplicationData.
        /// </summary>
        ProductDatabaseFilesFolder = ProductDatabaseFiles,
        UserDatabaseFilesFolder = UserDatabaseFiles,

        // files the user sees outside the app
        ExternalPublicDownloads = PublicData,
        ExternalStorage = PublicData,
        ExternalFilesRoot = PublicData,

        // files that need not outlive the session
        TempSessionFilesFolder = ApplicationTemporarilyData,
        Temp = ApplicationTemporarilyData,
        Cache = ApplicationTemporarilyData,
        TempDownload = ApplicationTemporarilyData,

        /// <summary>
        /// Both names equal PrivateData, which differs from PublicData.
        /// </summary>
        ExternalPrivateFolder = PrivateData,
        DocumentsPrivate = PrivateData
    }
}
