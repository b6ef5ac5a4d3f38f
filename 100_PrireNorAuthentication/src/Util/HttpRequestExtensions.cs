using System;
using System.Net;
using System.Web;
using PrireNor.Configuration;
using PrireNor.Defs;

namespace PrireNor.Authentication.Util
{
    public static class HttpRequestExtensions
    {
        public static string GetHostIpFromRequest(this HttpRequest request)
        {
            var ip = GetIpClientOriginator(request);
            var host = request != null ? (!string.IsNullOrEmpty(ip) ? ip : request.UserHostAddress) : "";
            if (request != null)
            {
                var httpHostName = request.UserHostName;

                if (string.IsNullOrEmpty(host))
                {
                    host = httpHostName;
                }
            }
            if (string.IsNullOrEmpty(host) || host.Equals("::1"))
                host = "127.0.0.1";

            return host;
        }

        private static string GetIpClientOriginator(HttpRequest request)
        {
            if (request != null)
            {
                var ip = request.Headers["X-Forwarded-For"];
                if (!string.IsNullOrEmpty(ip))
                {
                    // Only the first comma-separated entry is tried; if it does not parse, the
                    // whole header is ignored rather than trying later entries.
                    var validateIPResult = IsValidIp(ip.Split(',')[0]);
                    if (!validateIPResult.Item1)
                    {
                        return null;
                    }

                    return validateIPResult.Item2;
                }

                return null;
            }

            return null;
        }

        private static Tuple<bool, string> IsValidIp(string ip)
        {
            {
                var parts = ip.Split(':');
                if (parts.Length > 1)
                {
                    if (parts.Length == 2)
                    {
                        ip = parts[0];
                    }
                    else if (ip.Contains("[") && ip.Contains("]"))
                    {
                        // For "[::1]:443" the closing bracket is at index 4, so Substring(1, 3)
                        // gives "::1"; a bare IPv6 address without brackets has more than two
                        // parts and is parsed unchanged.
                        ip = ip.Trim().Substring(1, (ip.IndexOf("]") - 1));
                    }
                }

                IPAddress address = null;
                var result = IPAddress.TryParse(ip, out address);
                return Tuple.Create(result, address != null ? address.ToString() : null);
            }
        }
    }
}
