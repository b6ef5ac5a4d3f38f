using Prirenor.Injection.MapFactory;

namespace PrireNor.PM.BusinessLogic.Simulation.Results
{
    /// <summary>
    /// Gives the statistics mapper registered for an element node name
    /// (the map is ProcessModelerServiceLocatorsFactoryMapping).
    /// </summary>
    internal interface IElementStatisticsMapperFactory : MapObjectProvider<string, IElementSpecificsStatisticsMapper>
    {
    }
}
