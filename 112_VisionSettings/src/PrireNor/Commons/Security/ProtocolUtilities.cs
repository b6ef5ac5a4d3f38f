/*
 * Sets which protocol versions ServicePointManager offers for outgoing secure connections, based
 * on the TLSSupport setting from CSettingsFactory. EnableTLSSupport is the entry point: it first
 * strips the Ssl3, Tls, Tls11 and Tls12 flags, then either parses the setting into names and ORs
 * in the flag each name maps to, or, when the setting is null, leaves Tls12 as the only value.
 */
namespace PrireNor.Commons.Security
{
    using System;
    using System.Runtime.CompilerServices;
    using Vision.Settings;

    /// <summary>
    /// Contains all event or status protocol implementations.
    /// </summary>
    public class ProtocolUtilities
    {
        /// <summary>
        /// Supports the TLS.
        /// </summary>
        public static void EnableTLSSupport()
        {
            // A null value selects the Tls12-only branch below, while an empty string is not null
            // and goes through parsing, where it also maps to Tls12.
            String typeTLS = CSettingsFactory.Settings["TLSSupport"];

            // Clearing first means the loop builds the set from the configured versions only;
            // otherwise versions enabled earlier in the process would stay on alongside them.
            ClearServiceProtocol();

            if (typeTLS != null)
            {
                string[] protocols = getProtocols(typeTLS);

                foreach (string protocol in protocols)
                {
                   // Trim drops the spaces around comma-separated entries, so Tls1.1, Tls1.2
                   // yields Tls11 | Tls12.
                   System.Net.SecurityProtocolType protocolType = getSecurityProtocolType(protocol.Trim());

                    System.Net.ServicePointManager.SecurityProtocol |= protocolType;
                }
            }
            else
            {
                // Plain assignment rather than OR, so this branch replaces every flag, not just
                // the four cleared above.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// Gets the protocols.
        /// </summary>
        /// <param name="typeTLS">The type TLS.</param>
        /// <returns></returns>
        private static string[] getProtocols(string typeTLS)
        {
            string[] protocols;

            if (typeTLS.Contains(","))
            {
                // A trailing comma, as in Tls1.1, gives an empty last entry that maps to Tls12, so
                // the result is Tls11 | Tls12.
                protocols = typeTLS.ToString().Split(',');
            }
            else
            {
                protocols = new string[] { typeTLS.ToString() };
            }

            return protocols;
        }

        /// <summary>
        /// Gets the type of the security protocol.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static System.Net.SecurityProtocolType getSecurityProtocolType(string value)
        {
            // Exact, case-sensitive match; any other text, such as tls1.2 or Tls1.3, falls through
            // to Tls12 instead of failing.
            switch (value)
            {
                case "Tls1.0":
                    return System.Net.SecurityProtocolType.Tls;
                case "Tls1.1":
                    return System.Net.SecurityProtocolType.Tls11;
                case "Tls1.2":
                    return System.Net.SecurityProtocolType.Tls12;
                case "Ssl3":
                    return System.Net.SecurityProtocolType.Ssl3;
                default:
                    return System.Net.SecurityProtocolType.Tls12;
            }
        }

        /// <summary>
        /// Clears the service protocol.
        /// </summary>
        private static void ClearServiceProtocol()
        {
            if (System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Ssl3))
                System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Ssl3;

            if (System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Tls))
                System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Tls;

            if (System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Tls11))
                System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Tls11;

            if (System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Tls12))
                System.Net.ServicePointManager.SecurityProtocol &= ~System.Net.SecurityProtocolType.Tls12;
        }
    }
}
