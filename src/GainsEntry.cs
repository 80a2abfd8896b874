namespace NoRegrets
{
    /// <summary>
    /// Represents an entry in the database for what the user sees as the possible gains based on their decision.
    /// </summary>
    public class GainsEntry
    {
        /// <summary>
        /// Id, SelectedGain and Rating can only be set from inside this assembly; the four gain
        /// texts can be set by any caller.
        /// </summary>
        public int Id { get; internal set; }
        public string? SelectedGain { get; internal set; }
        public string? Gain1 { get; set; }
        public string? Gain2 { get; set; }
        public string? Gain3 { get; set; }
        public string? Gain4 { get; set; }
        public int Rating { get; internal set; }
    }
}
