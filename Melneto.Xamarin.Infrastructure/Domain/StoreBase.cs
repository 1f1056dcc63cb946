/*
 * Base for stores that get their context after construction through SetDbContext; reading Context
 * throws until it is set. It also has helpers for building SQL fragments.
 */
using System.Text;

namespace Melneto.Xamarin.Infrastructure.Domain;

public abstract class StoreBase<TDbContext>
    where TDbContext : class
{
    private TDbContext? _dbContext;

    protected TDbContext Context => this._dbContext ?? this.ThrowMissingContextException();

    public void SetDbContext(TDbContext dbContext)
    {
        if (dbContext == null)
        {
            throw new ArgumentNullException(nameof(dbContext));
        }
        this._dbContext = dbContext;
    }

    private TDbContext ThrowMissingContextException()
    {
        throw new InvalidOperationException("DbContext was not set. Use SetDbContext().");
    }

    protected string IdsToQueryString(IEnumerable<int> ids)
    {
        var sb = new StringBuilder();
        foreach (int id in ids)
        {
            sb.Append($"{id}, ");
        }
        var str = sb.ToString();
        // Each id is followed by ", ", so the last two characters are dropped: ids 1 and 2 give
        // "1, 2", and no ids give an empty string.
        return string.IsNullOrEmpty(str) ? string.Empty : str.Remove(str.Length - 2);
    }

    protected int BoolToInt(bool b)
    {
        return b ? 1 : 0;
    }
}
