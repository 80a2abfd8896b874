using SQLite;

namespace NoRegrets
{
    internal partial class _database
    {
        /// <summary>
        /// Runs one statement on the app's database file through a connection of its own.
        /// </summary>
        public static int Execute(string query)
        {
            using (var db = new SQLiteConnection(App.Database.DatabasePath))
            {
                return db.Execute(query);
            }
        }
    }
}
