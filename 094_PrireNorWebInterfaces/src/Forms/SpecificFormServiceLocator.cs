/*
 * Closes the GlobalLazyComponentForLegacyCode base over ISpecificFormService and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Forms
{
    public class SpecificFormServiceLocator : GlobalLazyComponentForLegacyCode<ISpecificFormService>
    {
    }
}
