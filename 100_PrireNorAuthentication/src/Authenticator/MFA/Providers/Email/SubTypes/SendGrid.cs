using PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model;
using Prirenor.Injection.Attributes;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email.SubTypes
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public partial class SendGrid : IMFAEmailVerify
    {
    }
}
