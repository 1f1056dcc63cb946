namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public enum DependentObjectTypes
    {
        Undefined = 0,
        BoilerType = 1,
    }
}
