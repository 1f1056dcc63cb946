/*
 * Adds an InsertOrReplaceAll extension to sqlite-net's SQLiteConnection, a batch form of
 * InsertOrReplace that the connection wrappers call with the default of one transaction.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using System.Collections;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public static class SQLiteConnectionExtensions
    {
        public static int InsertOrReplaceAll(this SQLite.SQLiteConnection connection, IEnumerable objects, bool runInTransaction = true)
        {
            // Running total of the row counts that each Insert returns. A null collection returns
            // 0 without touching the database.
            var c = 0;
            if (objects == null)
                return c;

            if (runInTransaction)
            {
                connection.RunInTransaction(() =>
                {
                    foreach (var r in objects)
                    {
                        // The "OR REPLACE" extra makes each statement INSERT OR REPLACE, and
                        // Orm.GetType maps each object by its runtime type, so one collection may
                        // mix entity types. The lambda captures c, so its sum is visible after
                        // RunInTransaction returns.
                        c += connection.Insert(r, "OR REPLACE", SQLite.Orm.GetType(r));
                    }
                });
            }
            else
            {
                // Without a transaction, rows written before a failing insert stay in the
                // database.
                foreach (var r in objects)
                {
                    c += connection.Insert(r, "OR REPLACE", SQLite.Orm.GetType(r));
                }
            }
            return c;
        }
    }
}
