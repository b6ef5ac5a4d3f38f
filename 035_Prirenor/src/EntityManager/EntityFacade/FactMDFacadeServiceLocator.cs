/*
 * Declares four empty subclasses of GlobalLazyComponentForLegacyCode, each closing it over one
 * facade or manager interface so that it can be named as its own type.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.EntityFacade
{
    public class AttributeMDFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IAttributeMDFacade> { }
    public class EntityMDFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IEntityMDFacade> { }
    public class StakeHolderManagerServiceLocator : GlobalLazyComponentForLegacyCode<IStakeHoldeManager> { }
    public class StakeHolderFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IStakeHolderFacade> { }
}
