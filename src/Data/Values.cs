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
}
