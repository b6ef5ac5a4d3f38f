using Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    /// <summary>
    /// Service locator of <see cref="IScopeDeserializerFacade"/>
    /// </summary>
    public class ScopeDeserializerFacadeLocator : GlobalLazyComponentForLegacyCode<IScopeDeserializerFacade>
    {
    }
}
