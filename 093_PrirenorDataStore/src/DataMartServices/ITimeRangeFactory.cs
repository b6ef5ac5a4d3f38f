using Prirenor.Injection.Factories;

namespace Prirenor.DataStore.DataMartServices
{
    /// <summary>
    /// Gives the solver of a period length.
    /// </summary>
    internal interface ITimeRangeFactory : IFactory<TimeRange, ITimeRangeSolver>
    {
    }
}
