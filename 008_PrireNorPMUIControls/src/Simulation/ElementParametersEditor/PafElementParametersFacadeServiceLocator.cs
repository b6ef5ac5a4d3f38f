/*
 * Derives from GlobalLazyComponentForLegacyCode, closed over IBPSimElementParametersFacade, and
 * adds no members of its own.
 */
using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor
{
    public class PafElementParametersFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IBPSimElementParametersFacade>
    {
    }
}
