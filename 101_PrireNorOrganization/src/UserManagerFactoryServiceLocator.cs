/*
 * Binds GlobalLazyComponentForLegacyCode to IUserManagerFactory, adding no members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Organization
{
  public class UserManagerFactoryServiceLocator: GlobalLazyComponentForLegacyCode<IUserManagerFactory>
  { }
}
