using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Resolves the IInternalQueryFacade of a query class (see QueryFacadeFactoryKeyTypeMapping).
    /// </summary>
    internal interface IInternalQueryFacadeFactory : IFactory<EQueryClass, IInternalQueryFacade>
    {
    }
}
