namespace NoRegrets
{
    internal partial class _database
    {
    }
}
