/*
 * Creates or checks a SQLite file that holds one main table plus a Version table recording the
 * schema version. Create_WorkflowProfiles_DB supplies the WorkflowProfiles schema and required
 * version to CreateDatabase. CreateDatabase builds the table and a version row when the table is
 * missing, otherwise reads the latest stored version. If that version is lower, a ContentDialog
 * asks whether to upgrade; on yes, the old file is renamed with a version suffix and
 * CreateDatabase calls itself to build a fresh one. The connection string is returned on success,
 * and null only when an exception was caught.
 */
using Microsoft.Data.Sqlite;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml;
using CYBEVO.Services;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CYBEVO.Helpers
{
    public class DBHelper
    {
      

        /// <summary>
        /// Returns true whenever CreateDatabase produced a connection string, including when the
        /// user declined an upgrade. False means an exception was caught inside; xamlRoot is needed
        /// only to host the upgrade dialog.
        /// </summary>
        public async static Task<bool> Create_WorkflowProfiles_DB(string _Path,string _Name, XamlRoot xamlRoot)
        {
            // Compared with System.Version against the stored version, so raising this value makes
            // existing files with a lower stored version prompt for an upgrade.
            string RequiredVersion = "1.0.0";

            // UNIQUE(Name) makes any insert of a second profile with an existing name fail.
            string createTableQuery = @"
                        CREATE TABLE IF NOT EXISTS WorkflowProfiles (
                        ID INTEGER PRIMARY KEY AUTOINCREMENT,
                        Active TEXT NOT NULL,
                        Name TEXT NOT NULL,
                        Target TEXT NOT NULL,
                        WorkflowDefinition TEXT NOT NULL,
                        Note TEXT,
                        LastModifiedUser TEXT,
                        LastModifiedTime DATE,
                        CreationUser TEXT,
                        CreationTime DATE,
                        UNIQUE(Name)
                        )";

            // The table checked is the one created above, whatever the file is named.
            var returnString = await CreateDatabase(_Path, _Name, "WorkflowProfiles", createTableQuery, RequiredVersion, xamlRoot);
            if (!string.IsNullOrEmpty(returnString))
            {
                return true;
            }
            else
            {
                App.Logger.Log(LogLevel.Error, "DB", "", $"Failed to create or update the database: {_Name}");
                return false;
            }
        }

        public  static async  Task<string> CreateDatabase(string dbPath, string dbName, string tableName, string createTableQuery, string requiredVersion, XamlRoot xamlRoot)
        {
            string dbFilePath = Path.Combine(dbPath, dbName);
            string connectionString = $"Data Source={dbFilePath}";
            try
            {
                // Ensure the database directory exists
                if (!Directory.Exists(dbPath))
                {
                    Directory.CreateDirectory(dbPath);
                }

                

                // Check if the database file exists
                bool databaseIsNew = !File.Exists(dbFilePath);
                bool isUpgradeRequired = false;
                string currentVersion = null;

                using (var connection = new SqliteConnection(connectionString))
                {
                    // With the default open mode, Open creates a missing file, which is why
                    // databaseIsNew is computed beforehand.
                    connection.Open();

                    // Create a new database if it doesn't exist
                    if (databaseIsNew)
                    {
                        App.Logger.Log(LogLevel.Success, "DB", "", $"Database created successfully: {dbFilePath}");
                    }

                    // Check if the table and version exist
                    if (!CheckIfTableExists(connection, tableName))
                    {
                        // Create the main table
                        ExecuteNonQuery(connection, createTableQuery);
                        CreateDatabaseVersion(connection, requiredVersion);
                    }
                    else
                    {
                        // Check if the database version is outdated
                        currentVersion = GetCurrentDatabaseVersion(connection);
                        // A stored version that System.Version cannot parse throws inside
                        // IsVersionLower, lands in the catch, and makes the method return null.
                        if (string.IsNullOrEmpty(currentVersion) || IsVersionLower(currentVersion, requiredVersion))
                        {
                            isUpgradeRequired = true;
                        }
                    }

                    connection.Close();
                }
                // Close connection and clear the connection pool

                SqliteConnection.ClearPool(new SqliteConnection(connectionString));
                // The pool is cleared and finalizers are run so that no leftover handle keeps the
                // file locked when UpdateDatabaseFile renames it below.
                GC.Collect();
                GC.WaitForPendingFinalizers();

                

                // Handle version upgrade
                if (isUpgradeRequired)
                {
                    var dialog = new ContentDialog
                    {
                        Title = tableName,
                        Content = Loc.Format("Db_UpgradeMessage", tableName),
                        PrimaryButtonText = Loc.Get("Common_Yes"),
                        SecondaryButtonText = Loc.Get("Common_No"),
                        DefaultButton = ContentDialogButton.Primary,
                        XamlRoot = xamlRoot
                    };

                    var result = await dialog.ShowAsync();
                    if (result == ContentDialogResult.Primary)
                    {
                        // With dbName "WorkflowProfiles.db" and stored version "1.0.0", the old
                        // file becomes "WorkflowProfiles.db_100", and an earlier backup of that
                        // name is deleted first.
                        UpdateDatabaseFile(dbPath, dbName, currentVersion); // Update the version of the database file
                        // After the rename the file no longer exists, so the recursive call builds
                        // a new table and version row, finds no upgrade needed, and the recursion
                        // ends.
                        return await CreateDatabase(dbPath, dbName, tableName, createTableQuery, requiredVersion, xamlRoot); // Recreate the database
                    }
                    else
                    {
                        // Declining keeps the outdated file in use and still returns a connection
                        // string, so callers treat it as success.
                        return connectionString; // Abort the process
                    }
                }

                return connectionString;
            }
            catch (Exception ex)
            {
                App.Logger.Log(LogLevel.Error, "DB", ex.Message, ex.ToString());
                return null;
            }
            
        }

        /// <summary>
        /// The table name is passed as a parameter, and ExecuteScalar returns null when
        /// sqlite_master has no matching row.
        /// </summary>
        public static bool CheckIfTableExists(SqliteConnection connection, string tableName)
        {
            using (var command = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@TableName;", connection))
            {
                command.Parameters.AddWithValue("@TableName", tableName);
                return command.ExecuteScalar() != null;
            }
        }

        private static void ExecuteNonQuery(SqliteConnection connection, string query)
        {
            using (var command = new SqliteCommand(query, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each call appends a new Version row; CreatedAt is filled by SQLite's CURRENT_TIMESTAMP
        /// default.
        /// </summary>
        private static void CreateDatabaseVersion(SqliteConnection connection, string version)
        {
            var createVersionTableQuery = @"
                CREATE TABLE IF NOT EXISTS Version (
                    ID INTEGER PRIMARY KEY AUTOINCREMENT,
                    Version TEXT NOT NULL,
                    CreatedAt DATETIME DEFAULT CURRENT_TIMESTAMP
                );";

            ExecuteNonQuery(connection, createVersionTableQuery);

            // Insert the initial version
            using (var command = new SqliteCommand(
                "INSERT INTO Version (Version) VALUES (@Version);", connection))
            {
                command.Parameters.AddWithValue("@Version", version);
                command.ExecuteNonQuery();
            }
        }

        private static void UpdateDatabaseFile(string dbPath, string dbName, string currentVersion)
        {
            string dbFilePath = Path.Combine(dbPath, dbName);
            string newPath = Path.Combine(dbPath, $"{dbName}_{currentVersion.Replace(".", "")}");
            if (File.Exists(dbFilePath))
            {
                if (File.Exists(newPath))
                {
                    File.Delete(newPath); // Delete the existing file if it exists
                }
                File.Move(dbFilePath, newPath);
            }
        }

        private static bool IsVersionLower(string currentVersion, string targetVersion)
        {
            var currentParsed = new Version(currentVersion);
            var targetParsed = new Version(targetVersion);
            return currentParsed < targetParsed;
        }

        public static string GetCurrentDatabaseVersion(SqliteConnection connection)
        {
            try
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }
                // Check if table exists
                using (var tableCheckCommand = new SqliteCommand(
                    "SELECT name FROM sqlite_master WHERE type='table' AND name='Version';", connection))
                {
                    var tableExists = tableCheckCommand.ExecuteScalar();
                    if (tableExists == null)
                    {
                        // Return default version when table doesn't exist
                        return "0.0.0.0";
                    }
                }

                using (var command = new SqliteCommand(
                    "SELECT Version FROM Version ORDER BY CreatedAt DESC LIMIT 1;", connection))
                {
                    return command.ExecuteScalar()?.ToString() ?? "0.0";
                }
            }
            catch (Exception)
            {
                return "0.0.0.0";
            }
            
        }


    }
}
