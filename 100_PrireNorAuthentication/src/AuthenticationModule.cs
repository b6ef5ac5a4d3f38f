/*
 * Registers the authentication services with the injection binder when the module is configured.
 * The multi-factor verification data access, service and utilities, the email and SMS verifiers,
 * the identity provider utility and the cookie SSO service are each bound to one implementation
 * with a transient lifetime, so each resolution creates a new instance.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using PrireNor.Authentication.Authenticator.MFA;
using PrireNor.Authentication.Authenticator.MFA.DA;
using PrireNor.Authentication.Authenticator.MFA.Providers.Email;
using PrireNor.Authentication.Authenticator.MFA.Providers.Email.SubTypes;
using PrireNor.Authentication.Authenticator.MFA.Providers.SMS;
using PrireNor.Authentication.Authenticator.MFA.Providers.SMS.SubTypes;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Authentication.Util;

namespace PrireNor.Authentication
{
    public class AuthenticationModule : IModule
    {
        public void Configure(IBinder binder)
        {
            // MFA
            binder.RegisterType<IMFAVerificationDA, MFAVerificationDA>(LifetimeScopeType.Transient);
            binder.RegisterType<IMFAService, MFAService>(LifetimeScopeType.Transient);
            binder.RegisterType<IMFAUtilities, MFAUtilities>(LifetimeScopeType.Transient);

            // EmailProvider is the only implementation this module binds to the MFA provider type
            // interface.
            binder.RegisterType<Authenticator.MFA.Providers.IMFAProviderTypes, EmailProvider>(LifetimeScopeType.Transient);
            binder.RegisterType<IMFAEmailVerify, SMTPServer>(LifetimeScopeType.Transient);
            binder.RegisterType<IMFASMSVerify, TwilioProvider>(LifetimeScopeType.Transient);

            binder.RegisterType<IIdentityProviderServiceUtil, IdentityProviderServiceUtil>(LifetimeScopeType.Transient);

            binder.RegisterType<ICookieSSOService, CookieSSOService>(LifetimeScopeType.Transient);

            // Once the explicit bindings are made, types in this assembly under the module's
            // namespace that carry default-implementation attributes are registered in bulk.
            binder.RegisterDefaultInterfaceImplementations(typeof(AuthenticationModule).Assembly, typeof(AuthenticationModule).Namespace);
        }
    }
}
