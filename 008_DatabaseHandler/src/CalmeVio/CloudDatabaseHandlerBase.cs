/*
 * Finds, creates and deletes the SQLite file used by derived handlers. Production uses cloud.db3
 * and dev and test use cloud_dev.db3, both in the application data folder. ConnectToDatabase first
 * calls CreateDatabase. Only when the file is missing does that delete the luminaire-era files,
 * create the file, let the subclass build both tables and grant everyone access. After that a
 * connection is opened. CleanUp deletes the current and the older files alike, so the next
 * connection rebuilds the schema from scratch.
 */
namespace DatabaseHandler.CalmeVio {
    using System;
    using System.Data.SQLite;
    using System.Globalization;
    using System.IO;
    using Utility;

    public abstract class CloudDatabaseHandlerBase : DatabaseHandlerBase {
        /// <summary>
        /// Set once in the constructor. It selects the file that GetDbPath returns.
        /// </summary>
        private readonly DatabaseEnvironment _environment;
        /// <summary>
        /// These two names are only ever deleted: when a new database file is created, and on
        /// CleanUp.
        /// </summary>
        private const string OLD_DATABASE = "luminaires.db3";
        private const string OLD_DATABASE_DEV = "luminaires_dev.db3";
        private const string DATABASE = "cloud.db3";
        private const string DATABASE_DEV = "cloud_dev.db3";
        // {0} is the table; the values come escaped, and the quotes are added here.
        protected const string INSERT_INTO_DB = "INSERT INTO {0} VALUES ('{1}', '{2}', CURRENT_TIMESTAMP);";
        protected const string SELECT_ALL_FROM_DB = "SELECT * FROM {0};";
        // {0} is the table, {1} to {3} the name, version and timestamp columns.
        protected const string CREATE_TABLE_SQL_LITE_QUERY = "CREATE TABLE IF NOT EXISTS {0} ('{1}' TEXT NOT NULL, '{2}' TEXT NOT NULL, '{3}' DATETIME NOT NULL);";

        protected CloudDatabaseHandlerBase(DatabaseEnvironment environment) {
            _environment = environment;
        }

        private void RemoveOldDatabases() {
            var path = AssemblyInfo.GetApplicationDataPath();
            if (File.Exists($@"{path}\{OLD_DATABASE_DEV}")) {
                File.Delete($@"{path}\{OLD_DATABASE_DEV}");
            }
            if (File.Exists($@"{path}\{OLD_DATABASE}")) {
                File.Delete($@"{path}\{OLD_DATABASE}");
            }
        }

        /// <summary>
        /// Any exception from the checks or deletes is turned into false. Files that were deleted
        /// before the failure stay deleted.
        /// </summary>
        private bool RemoveDatabases() {
            try {
                RemoveOldDatabases();
                var path = AssemblyInfo.GetApplicationDataPath();
                if (File.Exists($@"{path}\{DATABASE_DEV}")) {
                    File.Delete($@"{path}\{DATABASE_DEV}");
                }
                if (File.Exists($@"{path}\{DATABASE}")) {
                    File.Delete($@"{path}\{DATABASE}");
                }
            } catch (Exception) {
                return false;
            }
            return true;
        }

        public bool CleanUp() {
            return RemoveDatabases();
        }

        /// <summary>
        /// Each call checks for the file first, so the first connection after CleanUp recreates it.
        /// A failed schema build shows up here as DatabaseException.
        /// </summary>
        protected SQLiteConnection ConnectToDatabase() {
            if (!CreateDatabase()) {
                throw new DatabaseException("Database handler was not able to connect to the database.", null);
            }
            var cs = string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", GetDbPath(), DBPASS);
            return OpenDbConnection(cs);
        }

        protected bool CreateDatabase() {
            string connectionString;
            var appDataPath = GetDbFolderPath();
            if (!Directory.Exists(appDataPath)) {
                Directory.CreateDirectory(appDataPath);
            }
            var dbPath = GetDbPath();
            // Setup runs only for a missing file. An existing file is used as it is, even if its
            // tables differ from the current definitions.
            if (!File.Exists(dbPath)) {
                RemoveOldDatabases();
                connectionString = string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", dbPath);
                SQLiteConnection.CreateFile(dbPath);
                using (var connection = OpenDbConnection(connectionString)) {
                    // On failure the new file is removed, so the next call builds the schema again.
                    if (!CreateDatabaseScheme(connection)) {
                        connection.Close();
                        File.Delete(dbPath);
                        return false;
                    }
                    connection.Close();
                }
                FilePermissions.GrantEveryoneAccess(dbPath);
            }
            return true;
        }

        protected bool CreateDatabaseScheme(SQLiteConnection connection) {
            // The non-short-circuit & makes both table builders run even when the first one fails.
            // The result is true only if both succeed.
            return CreateDatabaseSchemeComponentCloud(connection) & CreateDatabaseSchemeCpp(connection);
        }

        protected abstract bool CreateDatabaseSchemeComponentCloud(SQLiteConnection connection);

        protected abstract bool CreateDatabaseSchemeCpp(SQLiteConnection connection);

        private string GetDbFolderPath() {
            return AssemblyInfo.GetApplicationDataPath();
        }

        private string GetDbPath() {
            var appDataPath = AssemblyInfo.GetApplicationDataPath();
            // DEV and TEST share one file. Any other value returns string.Empty.
            switch (_environment) {
                case DatabaseEnvironment.PRODUCTION:
                    return $@"{appDataPath}\{DATABASE}";
                case DatabaseEnvironment.DEV:
                case DatabaseEnvironment.TEST:
                    return $@"{appDataPath}\{DATABASE_DEV}";
            }
            return string.Empty;
        }
    }
}
