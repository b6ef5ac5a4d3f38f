using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.BusinessEntities.Interfaces {
    /// <summary>
    /// Lazily resolves the global ISimulationPreferences for code that cannot take it by injection.
    /// </summary>
    public class SimulationPreferencesServiceLocator : GlobalLazyComponentForLegacyCode<ISimulationPreferences>
    {
    }
}
