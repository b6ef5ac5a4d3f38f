/*
 * Makes IAttributeTypeManager reachable from legacy code through GlobalLazyComponentForLegacyCode,
 * adding no members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.MD {
    public class AttributeTypeManagerServiceLocator : GlobalLazyComponentForLegacyCode<IAttributeTypeManager>
    {
    }
}
