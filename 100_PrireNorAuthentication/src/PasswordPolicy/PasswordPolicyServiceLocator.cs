/*
 * Gives legacy code access to IPasswordPolicyService through the GlobalLazyComponentForLegacyCode
 * base.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.PasswordPolicy
{
    public class PasswordPolicyServiceLocator : GlobalLazyComponentForLegacyCode<IPasswordPolicyService> { }
}
