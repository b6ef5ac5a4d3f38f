using System;
using System.Collections.Concurrent;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Configuration
{
    /// <summary>
    /// The product information values: one row per key in the PrirenorInfo table (BaInfo holds the
    /// key's name, BaValue its value), as 095's EnvironmentServices and 035's PrirenorInfoUtil read it.
    /// Values of the default database are kept once read; a forced read or an update refreshes them.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class PrirenorInfoManager : IPrirenorInfoManager
    {
        private readonly ConcurrentDictionary<PrirenorInfoKeys, string> _values = new ConcurrentDictionary<PrirenorInfoKeys, string>();

        public string GetValue(PrirenorInfoKeys key, CConfiguration configuration = null, bool forceSearchValueInDB = true)
        {
            string value;
            if (configuration == null && !forceSearchValueInDB && _values.TryGetValue(key, out value))
            {
                return value;
            }

            using (var dataProvider = CreateDataProvider(configuration))
            {
                dataProvider.AddParameter("@key", EDataType.NVarChar, 50, key.ToString());
                object result = dataProvider.RunQueryScalar("SELECT BaValue FROM PrirenorInfo WHERE BaInfo = @key");
                value = result == null || result == DBNull.Value ? null : result.ToString();
            }

            if (configuration == null)
            {
                _values[key] = value;
            }

            return value;
        }

        public void UpdateValue(PrirenorInfoKeys key, string value)
        {
            using (var dataProvider = CreateDataProvider(null))
            {
                dataProvider.AddParameter("@value", EDataType.NVarChar, 255, value);
                dataProvider.AddParameter("@key", EDataType.NVarChar, 50, key.ToString());
                dataProvider.ExecuteQuery("UPDATE PrirenorInfo SET BaValue = @value WHERE BaInfo = @key");
            }

            _values[key] = value;
        }

        private static IDataProvider CreateDataProvider(CConfiguration configuration)
        {
            var factory = CDataServiceFactory.getDatabaseFactory();
            return configuration == null ? factory.createDataProvider() : factory.createDataProvider(configuration);
        }
    }
}
