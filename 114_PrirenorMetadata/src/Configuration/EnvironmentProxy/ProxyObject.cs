using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Metadata.Configuration.EnvironmentProxy
{
    /// <summary>
    /// The web proxy of an environment, and the domains that are reached without it.
    /// </summary>
    public class ProxyObject
    {
        public bool IsEnable { get; set; }

        public string Address { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public List<string> AllowedDomains { get; set; } = new List<string>();

        /// <summary>
        /// True when the host of the url is one of the domains reached without the proxy.
        /// </summary>
        public bool IsDomainAllowed(string url)
        {
            if (string.IsNullOrEmpty(url) || AllowedDomains == null)
            {
                return false;
            }

            Uri uri;
            string host = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.Host : url;
            return AllowedDomains.Any(domain => !string.IsNullOrEmpty(domain)
                && (host.Equals(domain, StringComparison.OrdinalIgnoreCase)
                    || host.EndsWith("." + domain.TrimStart('.', '*'), StringComparison.OrdinalIgnoreCase)));
        }
    }
}
