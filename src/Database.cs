namespace NoRegrets
{
    /// <summary>
    /// This class is for the database that is made from the building blocks of the decision matrix.
    /// </summary>
    internal class Database
    {
        /// <summary>
        /// Only stores the path it is given; nothing here opens a connection.
        /// </summary>
        private string dbPath;

        public Database(string dbPath)
        {
            this.dbPath = dbPath;
        }
    }
}
