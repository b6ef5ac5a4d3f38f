/*
 * Rebuilds an entity key table from the entity's source table so that it follows a new business
 * key. Key attributes are split into plain columns and foreign-key attributes. A merge script
 * copies plain column values and the surrogate key into the key table. An optional update copies
 * cache date and virtual state from the existing entity key table. Each foreign-key attribute then
 * gets an update that reads the related entity's key columns through a join. All scripts are built
 * first and then run in order on one data provider.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.Replication.DA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.EntityManager
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class ReBuildEntityKey : IReBuildEntityKey
    {
        /// <summary>
        /// Created once in the constructor and shared by both script builders, so every script for
        /// one rebuild comes from the same factory instance.
        /// </summary>
        private readonly MergeTablesScriptFactory _mergeTablesScript;

        /// <summary>
        /// ReBuildEntityKey constructor
        /// </summary>
        public ReBuildEntityKey()
        {
            _mergeTablesScript = new MergeTablesScriptFactory();
        }

        /// <summary>
        /// Deterime if the entity had the EntityKey table built under older business key rules
        /// </summary>
        public bool MustRebuildEntityKeyTable(CConfiguration configuration, IMetadataEntity entity)
        {
            using (IDataProvider connection = GetDataProvider(configuration))
            {
                //Count the total of instances. Validate it have a non empty EntityKey table and it is empty
                string sql = string.Format("SELECT CASE WHEN SUM(total) > 0 AND SUM(total_ek) = 0 THEN 1 ELSE 0 END DoRebuild FROM ( SELECT count(1) total, 0 total_ek FROM {0} UNION ALL SELECT 0 total, count(1) total_ek FROM {1} ) totals", entity.Source, entity.EntityKeySource);
                var doRebuild = 0;
                // If the scalar's text doesn't parse as an integer, TryParse fails and the method
                // reports that no rebuild is needed.
                return (int.TryParse(connection.RunQueryScalar(sql).ToString(),out doRebuild) && doRebuild > 0);
            }
        }

        /// <summary>
        /// Rebuilds Entity Key's database table according to a new BusinessKeyMetadata
        /// </summary>
        /// <param name="configuration">The corresponding database configuration.</param> 
        /// <param name="entity">The corresponding IMetadataEntity.</param> 
        /// <param name="newBusinessKey">The metadata of the Business Key.</param> 
        /// <param name="entityKeyTable">The name of the table which must be re-built according to metadata.</param> 
        /// <param name="existPreviousEntityKey">Determines if previous rules where used to build the entity key table</param> 
        public void ReBuild(CConfiguration configuration, IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string entityKeyTable, bool existPreviousEntityKey)
        {
            // Passing existPreviousEntityKey through decides whether cache date and virtual state
            // are carried over from the old key table.
            InternalReBuild(configuration, entity, newBusinessKey, entityKeyTable, existPreviousEntityKey);
        }

        /// <summary>
        /// Rebuilds Entity Key's database table according to a new BusinessKeyMetadata
        /// </summary>
        /// <param name="configuration">The corresponding database configuration.</param> 
        /// <param name="entity">The corresponding IMetadataEntity.</param> 
        /// <param name="newBusinessKey">The metadata of the Business Key.</param> 
        /// <param name="entityKeyTable">The name of the table which must be re-built according to metadata.</param> 
        public void ReBuildWithIndexes(CConfiguration configuration, IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string entityKeyTable)
        {
            //Drop indexes
            CEntityDA.DeleteKeyAttribIndex(entityKeyTable, newBusinessKey.LocalColumns);

            // Passing false skips carrying over cache date and virtual state. The rebuild runs
            // between dropping and recreating the indexes on the new key's local columns.
            InternalReBuild(configuration, entity, newBusinessKey, entityKeyTable, false);

            //Create indexes
            CEntityDA.CreateKeyAttribIndex(entityKeyTable, newBusinessKey.LocalColumns);
        }

        /// <summary>
        /// Re-build the entity key based on the new business key and the existing entity attribute values
        /// </summary>
        internal void InternalReBuild(CConfiguration configuration, IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string entityKeyTable, bool existPreviousEntityKey)
        {
            var localColumnAttributes = new List<IMetadataAttribute>();
            var foreignKeyAttributes = new List<IMetadataAttribute>();

            // An attribute with IdRelatedEntity greater than 0 points at another entity. Its key
            // values must be looked up there, so it is handled after the direct columns.
            foreach (IMetadataAttribute attribute in entity.KeyAttributesMetadata)
            {
                if (attribute.IdRelatedEntity > 0)
                {
                    foreignKeyAttributes.Add(attribute);
                }
                else
                {
                    localColumnAttributes.Add(attribute);
                }
            }

            using (var dataProvider = GetDataProvider(configuration))
            {
                // The insert and update merge comes first so that every surrogate key row exists
                // before the later update-only scripts join on it.
                var queries = new List<string>(BuildInsertColumnAttributes(entity, newBusinessKey, entityKeyTable, dataProvider, localColumnAttributes));

                // Update
                if (existPreviousEntityKey)
                {
                    // Update-only merge, joined on the surrogate key, that copies
                    // BAInstanceCacheDate and BAInstanceVirtualState from the entity's current key
                    // table into the rebuilt table.
                    queries.AddRange(_mergeTablesScript.GetScript(dataProvider, new MergeTablesDataOnlyUpdate
                    {
                        DestTable = entityKeyTable,
                        SrcTable = entity.EntityKeySource,
                        DestUpdateColumns = new[] { "BAInstanceCacheDate", "BAInstanceVirtualState" },
                        SrcUpdateColumns = new IColumn[] {
                            new RelatedColumn { Value = "BAInstanceCacheDate" },
                            new RelatedColumn { Value = "BAInstanceVirtualState" }
                        },
                        DestJoinColumns = new[] { entity.SurrogateKey },
                        SrcJoinColumns = new[] { entity.SurrogateKey }
                    }));
                }

                foreach (IMetadataAttribute foreignKeyAttribute in foreignKeyAttributes)
                {
                    // Each foreign-key attribute adds its own update script, appended after the
                    // insert and optional state update.
                    queries.AddRange(
                        BuildUpdateScriptOnRelatedAttribute(
                            entity,
                            newBusinessKey,
                            foreignKeyAttribute,
                            dataProvider,
                            entityKeyTable));
                }

                // Queries run one at a time in list order: insert and update, then state copy,
                // then foreign-key updates.
                foreach (string query in queries)
                {
                    dataProvider.ExecuteQuery(query);
                }
            }
        }

        private IEnumerable<string> BuildInsertColumnAttributes(IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, string tempEntityKeyTable, IDataProvider provider, List<IMetadataAttribute> columnAttributes)
        {
            // Only the first external column of each plain attribute is looked up. It is matched
            // in the new business key to get the destination column. An unmatched name throws
            // before any query runs.
            var destInsertColumnAttributes = columnAttributes
                .Select(attr => FindLocalColumnInBusinessKey(newBusinessKey, attr.ExternalSourceAsQuotedColumnArray[0]))
                .ToList();

            var entityColumnAttributeNames = columnAttributes.Select(attr => attr.Source).ToList();

            // The surrogate key is appended last to both insert lists so that destination and
            // source stay aligned by position. The update lists leave it out because it is the
            // join column.
            var destInsertAttributes = new List<string>(destInsertColumnAttributes) { entity.SurrogateKey};
            var entityInsertAttributes = new List<string>(entityColumnAttributeNames) { entity.SurrogateKey };

            return _mergeTablesScript.GetScript(provider, new MergeTablesData
            {
                DestTable = tempEntityKeyTable,
                SrcTable = entity.Source,
                DestInsertColumns = destInsertAttributes.ToArray(),
                SrcInsertColumns = entityInsertAttributes.Select<string, IColumn>(column => new RelatedColumn { Value = column}).ToArray(),
                DestUpdateColumns = destInsertColumnAttributes.ToArray(),
                SrcUpdateColumns = entityColumnAttributeNames.Select<string, IColumn>(column => new RelatedColumn { Value = column }).ToArray(),
                DestJoinColumns = new[] { entity.SurrogateKey },
                SrcJoinColumns = new[] { entity.SurrogateKey }
            });
        }

        private IEnumerable<string> BuildUpdateScriptOnRelatedAttribute(IMetadataEntity entity, BusinessKeyMetadata newBusinessKey, IMetadataAttribute attribute, IDataProvider provider, string tempEntityKeyTable)
        {
            var relatedEntity = attribute.RelatedEntity;
            var relatedEntityBusinessKey = relatedEntity.BusinessKeyMetadata;
            var localColumns = new List<string>();
            var destUpdateAttributes = new List<string>();

            // Element i of the attribute's external columns is paired with item i of the related
            // entity's business key, so this array needs at least Size entries.
            string[] externalColumnAttributeNames = attribute.ExternalSourceAsQuotedColumnArray;

            for (var i = 0; i < relatedEntityBusinessKey.Size; i++)
            {
                BusinessKeyMetadataItem keyItem = relatedEntityBusinessKey[i];
                string destUpdateAttribute = FindLocalColumnInBusinessKey(newBusinessKey, externalColumnAttributeNames[i]);

                // Builds an aliased select item. For example, related key table EK_B, key item
                // column C1 and destination column C7 give "EK_B.C1 C7". The alias makes each
                // source column carry its destination name.
                localColumns.Add(string.Format(
                    "{0}.{1} {2}",
                    relatedEntity.EntityKeySource,
                    keyItem.LocalColumnName,
                    destUpdateAttribute)
                    );

                destUpdateAttributes.Add(destUpdateAttribute);
            }

            // Derived source table: the entity's surrogate key aliased as sk plus the aliased
            // related key columns. The entity's foreign-key column is joined to the related
            // entity's surrogate key. Entity rows with no matching related row drop out of the
            // inner join.
            var srcTable = string.Format(
                "(SELECT {0}.{1} sk, {3} FROM {0} INNER JOIN {2} ON {0}.{4} = {2}.{5})",
                entity.Source,
                entity.SurrogateKey,
                relatedEntity.EntityKeySource,
                String.Join(", ", localColumns),
                attribute.Source,
                relatedEntity.SurrogateKey);

            // Because the aliases already match the destination names, source and destination
            // update columns use the same list. The entity surrogate key is joined against the
            // derived column sk.
            return _mergeTablesScript.GetScript(provider, new MergeTablesDataOnlyUpdate
            {
                DestTable = tempEntityKeyTable,
                SrcTable = srcTable,
                DestUpdateColumns = destUpdateAttributes.ToArray(),
                SrcUpdateColumns = destUpdateAttributes.Select(ekColumn => new RelatedColumn { Value = ekColumn }).ToArray<IColumn>(),
                DestJoinColumns = new[] { entity.SurrogateKey },
                SrcJoinColumns = new[] { "sk" }
            });
        }

        private static string FindLocalColumnInBusinessKey(BusinessKeyMetadata businessKey, string column)
        {
            // Business key items are scanned in order, and the first ColumnName matching
            // case-insensitively wins. Its LocalColumnName is the destination column name in the
            // key table.
            foreach (BusinessKeyMetadataItem businessKeyMetadataItem in businessKey)
            {
                if (string.Compare(businessKeyMetadataItem.ColumnName, column, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return businessKeyMetadataItem.LocalColumnName;
                }
            }

            // A missing column throws here, and no partial script is returned.
            throw new Exception("Metadata Exception: column not found when looking for the local column");
        }

        private static IDataProvider GetDataProvider(CConfiguration configuration)
        {
            // Each call creates a new provider. Callers wrap it in using so that it is disposed
            // when their work ends.
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
        }
    }
}
