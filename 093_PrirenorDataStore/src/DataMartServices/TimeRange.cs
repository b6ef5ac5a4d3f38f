/*
 * Time granularities from Hour to Year; Hour has underlying value zero.
 */
namespace Prirenor.DataStore.DataMartServices
{
    public enum TimeRange
    {
        Hour,
        Day,
        Week,
        Month,
        Bimester,
        Trimester,
        Quarter,
        Semester,
        Year,
    }
}
