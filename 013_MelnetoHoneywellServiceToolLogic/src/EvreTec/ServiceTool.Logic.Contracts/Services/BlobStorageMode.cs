namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Services
{
    public enum BlobStorageMode
    {
        ProductFiles,
        UserFiles
    }
}
