using SQLite;

namespace NoRegrets.Data
{
    /// <summary>
    /// The Table attribute fixes the table name, so renaming the class keeps existing data.
    /// </summary>
    [Table("RatingAlternatives")]
    public class RatingAlternatives
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string RatingAlternativesText { get; set; }
    }

    /// <summary>
    /// Pairs up to four alternative Ids with their ratings in one row; internal setters limit
    /// writes to this assembly.
    /// </summary>
    public class RatingAlternativesEntry
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; } // Primary key

        public object SomeProperty { get; internal set; }
        public int SelectedValue { get; internal set; }
        public int Rating { get; internal set; }
        /// <summary>
        /// Holds an Alternatives Id, and SQLite enforces no foreign key, so the link is kept by
        /// code alone.
        /// </summary>
        public int AlternativeId1 { get; set; } // Stores the selected alternative (foreign key)
        public int AlternativeRating1 { get; set; }    // Stores the rating for the first alternative
        public int AlternativeId2 { get; set; } // Stores the selected alternative (foreign key)
        public int AlternativeRating2 { get; set; }
        public int AlternativeId3 { get; set; } // Stores the selected alternative (foreign key)
        public int AlternativeRating3 { get; set; }
        public int AlternativeId4 { get; set; } // Stores the selected alternative (foreign key)
        public int AlternativeRating4 { get; set; }
        public int AlternativeRating { get; internal set; }
    }
}
