using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Query.Engine
{
    /// <summary>
    /// Resolves the IEntityDestinationResolver of a destination type (see QueryFacadeFactoryKeyTypeMapping).
    /// </summary>
    internal interface IEntityDestinationResolverFactory : IFactory<EEntityDestinationType, IEntityDestinationResolver>
    {
    }
}
