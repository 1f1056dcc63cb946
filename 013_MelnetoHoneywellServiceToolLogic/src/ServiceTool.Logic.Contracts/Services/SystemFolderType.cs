namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public enum SystemFolderType
    {
        ApplicationData,
        ProductDatabaseFiles,
        UserDatabaseFiles,
        PublicData,
        ApplicationTemporarilyData,
        PrivateData
    }
}
