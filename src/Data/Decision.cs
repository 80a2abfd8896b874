using SQLite;

namespace NoRegrets.Data
{
    /// <summary>
    /// The decision typed on DecisionPage, stored under the table name "Decision".
    /// </summary>
    [SQLite.Table("Decision")]
    public class DecisionEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string? Decision { get; set; }
    }
}
