/*
 * Instance wrapper that exposes the static UtilCommons helpers through ICommonUtilities, so
 * callers can obtain them by injection with a lifetime-scoped instance. Each method forwards to
 * the static method of the same name and adds no logic.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;

namespace PrireNor.Commons
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class CommonUtilites : ICommonUtilities
    {

        public bool IsPrirenorXpress()
        {
            return UtilCommons.IsPrirenorXpress();
        }

        public string GetLocalIPAddress()
        {
            return UtilCommons.GetLocalIPAddress();
        }

        public string GetMACAddress()
        {
            return UtilCommons.GetMACAddress();
        }

        public string GetPrirenorAppDataFolder()
        {
            return UtilCommons.GetPrirenorAppDataFolder();
        }

        public bool IsDebugConfiguration()
        {
            return UtilCommons.IsDebugConfiguration();
        }

    }
}
