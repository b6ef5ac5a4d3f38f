/*
 * Closes the GlobalLazyComponentForLegacyCode base over IEntityTemplateHelper and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Entities
{
    public class EntityTemplateHelperServiceLocator : GlobalLazyComponentForLegacyCode<IEntityTemplateHelper>
    {
    }
}
