/*
 * Declares sending an MFA verification through a provider named by a string.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA
{
    public interface IMFAService
    {
        SendMessageResponse SendVerify(string providerType, HttpContext context);
    }
}
