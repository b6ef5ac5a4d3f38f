/*
 * Extension methods on HttpContext that resolve the caller's IP address and the current
 * principal's domain and user name, returning fallbacks instead of failing.
 */
using System.Web;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication
{
    public static class HttpContextExtension
    {
        public static string HostIp(this HttpContext context)
        {
             var request = context?.Request;
             var hostIp = request?.UserHostAddress;
             var hostName = request?.UserHostName;
             if (string.IsNullOrEmpty(hostIp)) hostIp = hostName;
             // Falls back from address to host name; if both are empty, or the address is the IPv6
             // loopback ::1, it reports 127.0.0.1.
             if (string.IsNullOrEmpty(hostIp) || hostIp.Equals("::1")) hostIp = "127.0.0.1";
             return hostIp;
        }

        public static string CurrentDomainAndUsername(this HttpContext httpContext)
        {
            var domainDomainAndUsername = string.Empty;

            // Without an identity the result stays an empty string.
            if (httpContext.User?.Identity != null)
                domainDomainAndUsername = AuthenticationTools.GetDomainAndUsernameFromPrincipal(httpContext.User);

            return domainDomainAndUsername;
        }
    }
}
