/*
 * Gives callers the registered IPolymorphicService through the GlobalLazyComponentForLegacyCode
 * base and adds no members.
 */
using Prirenor.Injection;
using Prirenor.Web.Interfaces.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.EntityManager.Services.Polymorphic
{
    public class PolymorphicServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPolymorphicService>
    {
    }
}
