/*
 * Owns the encrypted SQLite database file and one shared connection wrapper that other code reads
 * and writes through. GetConnection always returns the same
 * LockingRefreshableSqliteConnectionWrapper. UnlockDatabase opens a keyed connection, configures
 * the cipher and swaps that connection into the wrapper. LockDatabase closes it again, so callers
 * that keep the wrapper get an exception on their next call until the database is unlocked.
 * Existence checks, deletion, backup and restore go through IDatabaseFileAccess, which receives
 * file names rather than full paths.
 */
using Melneto.Xamarin.Infrastructure.Database.Contracts;
using SQLite;
using System.Threading.Tasks;

namespace Melneto.Xamarin.Infrastructure.SqlCipher
{
    public class LockingDbConnectionManager
    {
        private const string DatabaseFilename = "ixtool.db";
        private const string DatabaseBackupFilename = "ixtool_backup.db";

        /// <summary>
        /// Used only by CreateConnection, which opens the file at this location.
        /// </summary>
        private readonly string _databaseFilePath;
        /// <summary>
        /// Created once in the constructor and never replaced. Only its inner connection changes,
        /// so references handed out by GetConnection stay valid across lock and unlock.
        /// </summary>
        private readonly LockingRefreshableSqliteConnectionWrapper _connection;
        private readonly IDatabaseFileAccess _databaseFileAccess;

        static LockingDbConnectionManager()
        {
            // sqlite-net sets the plain SQLite engine when it first starts: the ciphering engine is set after it.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SQLiteConnection).TypeHandle);
            // Because this runs in the static constructor, it happens once, before any instance of
            // the manager can open a connection.
            SQLitePCL.Batteries_V2.Init();
        }

        public LockingDbConnectionManager(IDatabaseFileAccess databaseFileAccess)
        {
            _databaseFilePath = System.IO.Path.Combine(databaseFileAccess.DatabaseFolderLocation, DatabaseFilename);
            _databaseFileAccess = databaseFileAccess;

            _connection = new LockingRefreshableSqliteConnectionWrapper();
        }

        public void UnlockDatabase(string password, string licence)
        {
            LockDatabase();

            // LockDatabase above has closed any earlier connection, so at most one connection to
            // the file is open at a time.
            var connection = CreateConnection(password);
            connection.ExecuteScalar<int>("PRAGMA cipher_license = " + licence + ";");
            connection.ExecuteScalar<int>("PRAGMA cipher_compatibility = 3;");
            connection.ExecuteScalar<int>("PRAGMA cipher_log_level = NONE;");

            _connection.SetInnerConnection(connection);

            // Make sure we can access the database
            connection.GetTableInfo("BoilerType");
        }

        /// <summary>
        /// Protected virtual, so a derived class can supply the connection that UnlockDatabase then
        /// configures and installs.
        /// </summary>
        protected virtual SQLiteConnection CreateConnection(string password)
        {
            return new SQLiteConnection(new SQLiteConnectionString(_databaseFilePath, storeDateTimeAsTicks: true, key: password));
        }

        public void LockDatabase()
        {
            _connection.CloseInnerConnection();
        }

        public ISqlConnection GetConnection()
        {
            return _connection;
        }

        public bool IsDbFileExist()
        {
            try
            {
                // Any exception from the file access layer is treated as the file being absent.
                return _databaseFileAccess.IsDatabaseFileExists(DatabaseFilename);
            }
            catch
            {
                return false;
            }
        }

        public void DeleteDatabaseFile()
        {
            // Closing the connection first means the file is no longer held open when deletion is
            // attempted.
            LockDatabase();

            if (IsDbFileExist())
            {
                try
                {
                    // Exceptions here are swallowed, so callers learn nothing of a failed delete
                    // unless they call IsDbFileExist again.
                    _databaseFileAccess.DeleteDatabaseFile(DatabaseFilename);
                }
                catch { }
            }
        }

        public Task BackupDatabase()
        {
            return _databaseFileAccess.BackupDatabase(DatabaseFilename, DatabaseBackupFilename);
        }

        public Task RestoreDatabase()
        {
            // Passes the same two names as BackupDatabase, in reverse order.
            return _databaseFileAccess.RestoreDatabase(DatabaseBackupFilename, DatabaseFilename);
        }
    }
}
