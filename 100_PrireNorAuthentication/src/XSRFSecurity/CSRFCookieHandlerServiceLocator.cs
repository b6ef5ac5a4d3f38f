/*
 * Names a global lazy locator for ICSRFCookieHandler and adds no members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.XSRFSecurity
{
    public class CSRFCookieHandlerServiceLocator : GlobalLazyComponentForLegacyCode<ICSRFCookieHandler>
    {
    }
}
