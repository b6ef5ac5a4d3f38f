/*
 * Closes the GlobalLazyComponentForLegacyCode base over IActionManager and adds no members.
 */
using Prirenor.Injection.ServiceLocator;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Interfaces.Entities
{
    public class ActionManagerServiceLocator : GlobalLazyComponentForLegacyCode<IActionManager>
    {
    }
}
