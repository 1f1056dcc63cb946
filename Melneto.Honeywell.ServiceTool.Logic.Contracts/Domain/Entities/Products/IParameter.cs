/*
 * Declares a parameter that is identified by an integer id and carries a settable double value.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public interface IParameter
    {
       int ParameterId {get;set;}
       double Value {get;set;}
    }
}
