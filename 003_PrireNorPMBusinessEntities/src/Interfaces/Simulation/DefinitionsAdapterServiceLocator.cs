/*
 * Exposes IDefinitionsAdapter through the GlobalLazyComponentForLegacyCode base and adds no
 * members of its own.
 */
using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;
using PrireNor.PM.BusinessEntities.Interfaces.Simulation;

namespace PrireNor.PM.BusinessEntities.Interfaces.Simulation
{
    public class DefinitionsAdapterServiceLocator 
        : GlobalLazyComponentForLegacyCode<IDefinitionsAdapter>
    {
    }
}
