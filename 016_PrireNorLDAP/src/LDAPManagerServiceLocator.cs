using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.LDAP;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;
using PrireNor.Log;
using Prirenor.LDAP.Services;

namespace Prirenor.LDAP
{
    /// <summary>
    /// LDAP Manager service locator
    /// </summary>
    
    public class LDAPManagerServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ILDAPManager>
    {
     }
}
