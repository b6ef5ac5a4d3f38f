using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.LDAPConnection;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace Prirenor.LDAP
{
    /// <summary>
    /// LDAP Data service locator
    /// </summary>
    
    public class LDAPDataServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ILDAPData>
    {
    }
}
