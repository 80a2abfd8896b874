using SQLite;

namespace NoRegrets.Data
{
    /// <summary>
    /// The stored table name is fixed as "Urgency".
    /// </summary>
    [Table("Urgency")]
    public class Urgency
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        /// <summary>
        /// Holds the chosen urgency level as an integer.
        /// </summary>
        public int selectedUrgency { get; set; }
    }

    /// <summary>
    /// One row per urgency choice from UrgencyPage; SelectedUrgency runs 0 Not Urgent to 3 Very
    /// Urgent.
    /// </summary>
    public class UrgencyEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary Key

        public int SelectedUrgency { get; set; }
        public string? NotUrgent { get; set; }
        public string? SomewhatUrgent { get; set; }
        public string? Urgent { get; set; }
        public string? VeryUrgent { get; set; }
    }
}
