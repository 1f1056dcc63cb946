namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public enum OperationType
    {
        Default = 0,
        OTCCheck = 1,
        FirmwareUpdate = 2,
        GasConversion = 3,
        DataLogging = 4,
        PhotoAndComment = 5,
        ManualRepair = 6,
        Graphs = 7,
        RuntimeError = 8,
        Maintenance = 9,
        Commissioning = 10,
        ParametersSetup = 11,
        BoilerOwnerInfo = 12,
        MotherboardReplace = 13,
        RuntimeErrorHistory = 14,
        RuntimeStatus = 15,
        SimpleParametersSetup = 16,
        Documents = 17,
        CombustionCheck = 18,
        DHWCheck = 19,
        CHCheck = 20,
		Graph = 21
    }
}
