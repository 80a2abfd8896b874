/*
 * Defines two sqlite-net row classes for alternatives: Alternatives holds one text field, and
 * AlternativesEntry holds four alternative strings plus a text field, each with an
 * auto-incremented integer key.
 */
using SQLite;
namespace NoRegrets.Data
{
    public class Alternatives
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string AlternativesText { get; set; }

    }

    public class AlternativesEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public string Alternative1 { get; set; }
        public string Alternative2 { get; set; }
        public string Alternative3 { get; set; }
        public string Alternative4 { get; set; }
        /// <summary>
        /// Its setter is internal, so only this assembly can assign it.
        /// </summary>
        public string AlternativeText { get; internal set; }
    }
}
