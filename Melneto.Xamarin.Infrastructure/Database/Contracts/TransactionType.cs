/*
 * Two transaction modes: none, or a savepoint.
 */
namespace Melneto.Xamarin.Infrastructure.Database.Contracts;

public enum TransactionType
{
    None,
    Savepoint
}
