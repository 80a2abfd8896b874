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
}
