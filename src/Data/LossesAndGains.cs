/*
 * Defines sqlite-net row classes for gains and losses: Gains and Losses each store one text field,
 * LossesEntry stores four separate loss strings, and each class has an auto-incremented integer
 * primary key.
 */
using SQLite;
namespace NoRegrets.Data
{
    public class Gains
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string GainsText { get; set; }
    }

    public class Losses
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string LossesText { get; set; }
    }

    public class LossesEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string Loss1 { get; set; }
        public string Loss2 { get; set; }
        public string Loss3 { get; set; }
        public string Loss4 { get; set; }
    }
    
}
