namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public enum SectionType
    {
        Default = 0,
        Section = 1,
        DialogSection = 2,
        RuntimeSection = 3,
        ConnectionSection = 4,
        MaintenanceParametersSection = 5,
        MotherboardReplaceSection = 6,
        ReportSection = 7,
        ErrorHistorySection = 8,
        MaintenanceErrorHistorySection = 9,
        MaintenanceBoilerHistorySection = 10,
        SkippableConnectionSection = 11,
        DataLoggingSection = 12,
        ParameterSection = 13,
        CombustionCheckSection = 14,
        Documents = 15,
        OTCCheck = 16,
        DHWCheck = 17,
        CHCheck = 18,
		Graph = 19
    }
}
