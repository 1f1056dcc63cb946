namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities
{
    /// <summary>
    /// Marker of the database entities (their keys differ: Id, or Key for ComRecipe).
    /// </summary>
    public interface IEntity
    {
    }
}
