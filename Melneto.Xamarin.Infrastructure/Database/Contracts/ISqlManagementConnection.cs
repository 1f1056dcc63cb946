/*
 * Schema contract to create or drop the table for a type.
 */
namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public interface ISqlManagementConnection : IDisposable
{
    void DropTable<T>();
    void CreateTable<T>();
}
