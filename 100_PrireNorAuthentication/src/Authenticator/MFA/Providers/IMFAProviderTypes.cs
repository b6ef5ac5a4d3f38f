/*
 * Declares the per-channel MFA steps. MFASave takes a user and culture and returns an
 * MFAVerification, which MFASend then takes to deliver the code; the third call sends the
 * max-attempts notice.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Organization;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA.Providers
{
    public interface IMFAProviderTypes
    {
        SendMessageResponse MFASend(MFAVerification mfaVerification, string culture);

        MFAVerification MFASave(CUser user, string culture);

        SendMessageResponse MFASendMaxAttemptsNotification(CUser user, HttpContext context, string culture);
    }
}
