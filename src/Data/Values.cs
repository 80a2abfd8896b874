using SQLite;
namespace NoRegrets.Data
{
    /// <summary>
    /// The table name is fixed as "Values" whatever the class is called.
    /// </summary>
    [SQLite.Table("Values")]
    public class Values
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        /// <summary>
        /// Level from ValuesPage: 0 Inconsistent to 3 Very Consistent.
        /// </summary>
        public int selectedValue { get; set; }
    }

    /// <summary>
    /// One row per values choice from ValuesPage; ValueChoice runs 0 Inconsistent to 3 Very
    /// Consistent.
    /// </summary>
    public class ValuesEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public int ValueChoice { get; set; }
        public string? Inconsistent { get; set; }
        public string? SomewhatConsistent { get; set; }
        public string? Consistent { get; set; }
        public string? VeryConsistent { get; set; }
    }
}
