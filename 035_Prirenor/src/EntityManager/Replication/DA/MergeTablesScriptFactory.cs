/*
 * Chooses the merge script builder for a data provider. SQL Server 2005, 2008 and 2012 get a MERGE
 * statement and Oracle gets its own MERGE dialect. SQL Server 2000, ODBC and any other provider
 * get an UPDATE plus INSERT pair. The three builders are created once and shared by all factory
 * instances through a static dictionary.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Replication.DA.MergeTables;

namespace PrireNor.EntityManager.Replication.DA
{
    internal class MergeTablesScriptFactory
    {
        private static readonly object LockObject = new object();
        /// <summary>
        /// Assigned only inside the lock and read without it once built.
        /// </summary>
        private static Dictionary<EScriptType, IMergeTablesBuilder> _builders;

        public string[] GetScript(IDataProvider provider, MergeTablesDataOnlyUpdate data)
        {
            var key = GetScriptType(provider);
            // Every EScriptType value has an entry, so this lookup cannot miss.
            var builder = Builders[key];
            return builder.MergeTablesScript(data);
        }

        public string[] GetScript(IDataProvider provider, MergeTablesData data)
        {
            var key = GetScriptType(provider);
            var builder = Builders[key];
            return builder.MergeTablesScript(data);
        }

        /// <summary>
        /// Unlisted subtypes and provider types fall through to UpdateInsertScript by default, so
        /// they receive the UPDATE plus INSERT builder.
        /// </summary>
        private static EScriptType GetScriptType(IDataProvider provider)
        {
            switch (provider.ProviderType)
            {
                case EProviderType.MSSqlClient:
                    switch (provider.ProviderSubType)
                    {
                        case EProviderSubType.SQLServer2005:
                        case EProviderSubType.SQLServer2008:
                        case EProviderSubType.SQLServer2012:
                            return EScriptType.MergeScriptSqlServer;

                        case EProviderSubType.SQLServer2000:
                        default:
                            return EScriptType.UpdateInsertScript;
                    }

                case EProviderType.Oracle:
                    return EScriptType.MergeScriptOracle;

                case EProviderType.Odbc:
                default:
                    return EScriptType.UpdateInsertScript;
            }
        }

        private enum EScriptType
        {
            UpdateInsertScript,
            MergeScriptOracle,
            MergeScriptSqlServer
        }

        /// <summary>
        /// Built lazily; the null test is repeated inside the lock, so a thread that waited for the
        /// lock reuses the dictionary another thread just built.
        /// </summary>
        private static Dictionary<EScriptType, IMergeTablesBuilder> Builders
        {
            get
            {
                if (_builders != null) return _builders;

                lock (LockObject)
                {
                    if (_builders == null)
                    {
                        _builders = new Dictionary<EScriptType, IMergeTablesBuilder>
                                    {
                                        {EScriptType.UpdateInsertScript, new UpdateInsertTablesBuilderSQLServer()},
                                        {EScriptType.MergeScriptOracle, new MergeTables.MergeTablesBuilderOracle()},
                                        {EScriptType.MergeScriptSqlServer, new MergeTables.MergeTablesBuilderSqlServer()}
                                    };
                    }
                }

                return _builders;
            }
        }
    }
}
