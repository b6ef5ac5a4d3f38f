/*
 * Counts enabled WFUSER rows through a database provider that is disposed after the scalar query.
 * Only rows matching both fixed userName and domain literals are excluded.
 * UserLicensingServiceLocator exposes the helper through the global lazy component lookup.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Licensing;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.Organization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UserLicensingHelper : IUserLicensingHelper
    {
        public int GetActiveUsers()
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                return Convert.ToInt32(provider.RunQueryScalar("SELECT count(*) FROM WFUSER WHERE ENABLED = 1 AND (userName <> 'admon' or domain <> 'domain')"));
            }
        }
    }

    public class UserLicensingServiceLocator : GlobalLazyComponentForLegacyCode<IUserLicensingHelper>
    {}
}
