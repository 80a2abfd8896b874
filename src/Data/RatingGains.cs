/*
 * Maps gain ratings to sqlite-net rows: RatingGains stores text in a table named RatingGains, and
 * RatingGainsEntry stores four integer ratings and a selected value.
 */
using SQLite;

namespace NoRegrets.Data
{
    [Table("RatingGains")]
    public class RatingGains
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string RatingGainsText { get; set; }
    }

    public class RatingGainsEntry
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; } // Primary key
  
        public int SelectedValue { get; set; }
        public int GainRating1 { get; set; }
        public int GainRating2 { get; set; }
        public int GainRating3 { get; set; }
        public int GainRating4 { get; set; }
        /// <summary>
        /// Unlike the other ratings, only this assembly can set it.
        /// </summary>
        public int GainRating { get; internal set; }
    }
}
