/*
 * Binds ILDAPManagementFacade to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;


namespace Prirenor.Interfaces.Scheduler.LDAP
{
    public class LDAPManagementFacadeServiceLocator : GlobalLazyComponentForLegacyCode<ILDAPManagementFacade>
    {
    }
}
