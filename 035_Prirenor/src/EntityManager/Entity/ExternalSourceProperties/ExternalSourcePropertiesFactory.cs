/*
 * Maps a data provider to one of three shared IExternalSourceProperties objects that quote and
 * unquote database names for SQL Server, Oracle or an unspecified provider. The dictionary holding
 * them is built lazily once and then reused by every lookup. Callers choose a handler by provider
 * metadata and assembly name, or by the runtime type of a provider object, and anything
 * unrecognised gets the unspecified handler.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using PrireNor.EntityManager.Implementation.Ora;
using PrireNor.EntityManager.Implementation.SqlServer;
using PrireNor.EntityManager.Interfaces;

namespace PrireNor.EntityManager.Entity.ExternalSourceProperties
{
    internal class ExternalSourcePropertiesFactory
    {
        private enum EExternalSourceType
        {
            Unspecified,
            SqlServer,
            Oracle
        }

        private static Dictionary<EExternalSourceType, IExternalSourceProperties> SourceProperties;

        private static object LockObject = new object();

        private static Dictionary<EExternalSourceType, IExternalSourceProperties> GetSourcePropertiesDictionary() {
            if ( SourceProperties != null ) {
                return SourceProperties;
            }
            // The second null test inside the lock stops two threads from both building the
            // dictionary. The collection initializer assigns the field only after all three
            // entries exist.
            lock ( LockObject ) {
                if ( SourceProperties == null ) {
                    SourceProperties = new Dictionary<EExternalSourceType, IExternalSourceProperties> {
                        { EExternalSourceType.Unspecified, new UnspecifiedProviderDBProperties() },
                        { EExternalSourceType.SqlServer, new SqlServerDBProperties() },
                        { EExternalSourceType.Oracle, new OracleDBProperties() }
                    };
                }
            }
            return SourceProperties;
        }

        public static IExternalSourceProperties GetSourceProperties(string sProviderName, string sAssemblyProviderName, string sClassProviderName, HybridDictionary htProviderMetadata) {
            // A missing "Provider" entry becomes "Default", which matches no case below and so
            // selects the unspecified handler.
            string providerType = htProviderMetadata["Provider"] != null ? htProviderMetadata["Provider"].ToString() : "Default";

            // The comparison is case-sensitive, and any other assembly name returns the
            // unspecified handler whatever the provider metadata says.
            if ( sAssemblyProviderName != "EntityManager" ) {
                return GetSourcePropertiesDictionary()[EExternalSourceType.Unspecified];
            }
            return GetSourceProperties(providerType);
        }

        private static IExternalSourceProperties GetSourceProperties(string sProviderType) {
            // Matching is exact and case-sensitive: "SQLOLEDB" selects SQL Server and "MSDAORA"
            // selects Oracle.
            switch (sProviderType) {
                case "SQLOLEDB":
                    return GetSourcePropertiesDictionary()[EExternalSourceType.SqlServer];
                case "MSDAORA":
                    return GetSourcePropertiesDictionary()[EExternalSourceType.Oracle];
            }
            return GetSourcePropertiesDictionary()[EExternalSourceType.Unspecified];

        }

        public static IExternalSourceProperties GetSourceProperties(IProviderVirtualDA provider) {
            // The handler is chosen by runtime type; a null provider or any other type falls
            // through to the unspecified handler.
            if ( provider is CProviderVirtualDASqlServer ) {
                return GetSourcePropertiesDictionary()[EExternalSourceType.SqlServer];
            }
            if ( provider is CProviderVirtualDAOracle ) {
                return GetSourcePropertiesDictionary()[EExternalSourceType.Oracle];
            }
            return GetSourcePropertiesDictionary()[EExternalSourceType.Unspecified];
        }
    }
}
