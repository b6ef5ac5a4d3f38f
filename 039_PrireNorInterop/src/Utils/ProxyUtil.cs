using System;
using System.Linq;
using System.Net;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Configuration.EnvironmentProxy;
using Prirenor.Settings;

namespace PrireNor.Interop.Utils
{
    /// <summary>
    /// The web proxy outgoing calls go through, from the settings ProxyEnabled, ProxyAddress,
    /// ProxyPort, ProxyUserName, ProxyPassword and ProxyAllowedDomains (comma separated hosts reached
    /// without the proxy). No proxy while ProxyEnabled is not true or no address is set.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProxyUtil : IProxyUtil
    {
        public WebProxy GetWebProxy()
        {
            var proxy = GetProxy();
            if (!proxy.IsEnable)
            {
                return null;
            }

            var address = proxy.Address.Contains("://") ? proxy.Address : "http://" + proxy.Address;
            var uri = new UriBuilder(address);
            if (proxy.Port > 0)
            {
                uri.Port = proxy.Port;
            }

            // The bypass list is read back by the invokator as plain host parts, so the domains go in
            // unescaped (a dot in the pattern still matches the dot of the host).
            var webProxy = new WebProxy(uri.Uri, true, proxy.AllowedDomains.ToArray());
            if (!string.IsNullOrEmpty(proxy.UserName))
            {
                webProxy.Credentials = new NetworkCredential(proxy.UserName, proxy.Password);
            }

            return webProxy;
        }

        public ProxyObject GetProxy()
        {
            var address = CSettingsFactory.Settings["ProxyAddress"];
            int port;
            int.TryParse(CSettingsFactory.Settings["ProxyPort"], out port);
            var domains = CSettingsFactory.Settings["ProxyAllowedDomains"] ?? string.Empty;

            return new ProxyObject
            {
                IsEnable = CSettingsFactory.GetBoolean("ProxyEnabled", false) && !string.IsNullOrEmpty(address),
                Address = address,
                Port = port,
                UserName = CSettingsFactory.Settings["ProxyUserName"],
                Password = CSettingsFactory.Settings["ProxyPassword"],
                AllowedDomains = domains.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.Trim()).ToList()
            };
        }
    }
}
