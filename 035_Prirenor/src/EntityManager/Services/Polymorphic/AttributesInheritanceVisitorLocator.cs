/*
 * Gives callers the registered IInheritanceVisitor through the GlobalLazyComponentForLegacyCode
 * base and adds no members.
 */
using Prirenor.Injection;
using Prirenor.Web.Interfaces.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.EntityManager.Services.Polymorphic
{
    public class AttributesInheritanceVisitorLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IInheritanceVisitor>
    {
    }
}
