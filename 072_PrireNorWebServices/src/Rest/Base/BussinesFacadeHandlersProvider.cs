/*
 * Singleton that receives the handlers creator through constructor injection and exposes it
 * unchanged as Creator, which BussinesFacadeHandlersManager reads and casts.
 */
using PrireNor.Web.Interfaces.Rest.BackwardCompatibility;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.Base
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class BussinesFacadeHandlersProvider : IBussinesFacadeHandlersProvider
    {
        public IBussinesFacadeHandlersCreator Creator { get; private set; }

        public BussinesFacadeHandlersProvider(IBussinesFacadeHandlersCreator creator)
        {
            Creator = creator;
        }
    }
}
