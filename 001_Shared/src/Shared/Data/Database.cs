/*
 * Holds the app's single SQLite connection to elranex4.db in the platform file-system folder. The
 * instance is created lazily through Instance and can be replaced through its setter. Kill wipes
 * the database with Reset and clears the instance, so the next Instance read opens a fresh, empty
 * file.
 */
using System;
using SQLite;
using Shared.ServiceInterfaces;
using Xamarin.Forms;

namespace Shared.Data
{
    public class Database
    {
        private static Database instance;
        public static Database Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Database();
                }
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        public static void Kill()
        {
            instance.Reset();
            instance = null;
        }

        public SQLiteConnection Connection { get; private set; }

        /// <summary>
        /// Field initialisers run before the constructor body, so FileSystem is already resolved
        /// when the constructor builds the path.
        /// </summary>
        IFileSystem FileSystem = DependencyService.Get<IFileSystem>();

        public Database()
        {
            var path = FileSystem.Path + "/elranex4.db";
            // The second argument asks sqlite-net to store DateTime values as ticks.
            Connection = new SQLiteConnection(path, true);
            // Waits up to one second for a lock held by another connection before a call fails
            // with a busy error.
            Connection.BusyTimeout = TimeSpan.FromMilliseconds(1000);
        }

        /// <summary>
        /// Drops every mapped table, closes the connection and deletes the file. The connection
        /// stays closed afterwards, so this object must not be used again.
        /// </summary>
        public void Reset()
        {
            foreach (var mapping in Connection.TableMappings)
            {
                Connection.DropTable(mapping);
            }
            Connection.Close();

            var dbPath = FileSystem.Path + "/elranex4.db";
            var exists = FileSystem.FileExists(dbPath);
            FileSystem.Delete(dbPath);
            exists = FileSystem.FileExists(dbPath);            
        }
    }
}
