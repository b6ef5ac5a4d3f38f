/*
 * Exposes IBpmn20UtilFacade through the inherited GlobalLazyComponentForLegacyCode base and adds
 * no members of its own.
 */
using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.BusinessEntities.Interfaces {
    public class Bpmn20UtilFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IBpmn20UtilFacade>
    {
    }
}
