/*
 * Maps loss ratings to sqlite-net rows: RatingLosses keeps text in a table named RatingLosses, and
 * RatingLossesEntry keeps four per-loss integer ratings with a selected value.
 */
using SQLite;

namespace NoRegrets.Data
{
    [SQLite.Table("RatingLosses")]
    public class RatingLosses
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public string RatingLossesText { get; set; }
    }

    public class RatingLossesEntry
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; } // Primary key

        /// <summary>
        /// This setter and the setters of Rating and LossRating are internal, so code outside this
        /// assembly can only read them.
        /// </summary>
        public int SelectedValue { get; internal set; }
        public int Rating { get; internal set; }
        public int LossRating1 { get; set; }
        public int LossRating2 { get; set; }
        public int LossRating3 { get; set; }
        public int LossRating4 { get; set; }
        public int LossRating { get; internal set; }
    }
}
