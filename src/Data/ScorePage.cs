/*
 * Declares an empty internal ScorePage class in the data namespace.
 */
namespace NoRegrets.Data
{
    internal class ScorePage
    {
    }
}
