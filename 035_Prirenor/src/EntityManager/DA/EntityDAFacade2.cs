/*
 * Implements IEntityDAFacade as a routing layer. Each method takes the source table, surrogate
 * key, entity key table and key columns from an IMetadataEntity and forwards them to the static
 * CEntityDA for regular entities or to VirtualEntityDA for virtual ones. Overloads are picked by
 * the metadata argument, EntityMetadata or VirtualEntityMetadata, so the type the caller builds
 * decides the route. The only state is the injected key-rebuild service, and the attribute
 * registers the class as lifetime scoped.
 */
namespace PrireNor.EntityManager.DA
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Linq;

    using Prirenor ;
    using Prirenor.DA;
    using Prirenor.DataServices ;
    using Prirenor.DataServices.Entities;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using PrireNor.Log;
    using Prirenor.MD.Persistence;


    using PrireNor.Cache;
    using PrireNor.ContentManager;
    using PrireNor.EntityManager.ClassGenerator;
    using PrireNor.EntityManager.DA;
    using PrireNor.EntityManager.EntityManager.Entities;
    using PrireNor.EntityManager.Interfaces;
    using PrireNor.EntityManager.SharedMD;
    using PrireNor.PAL;
    using PrireNor.PAL.Util;
    using PrireNor.Resources;


    using Microsoft.Win32;


    [DefaultLifetimeScopeAttribute(LifetimeScopeType.LifetimeScoped)]
    internal class EntityDAFacade2 : IEntityDAFacade
    {
        /// <summary>
        /// Decides whether an entity's key table has to be rebuilt and carries out the rebuild;
        /// only ReBuildEntityKey uses it.
        /// </summary>
        private readonly IReBuildEntityKey _rebuildEntityKey;

        public EntityDAFacade2(IReBuildEntityKey rebuildEntityKey)
        {
            _rebuildEntityKey = rebuildEntityKey;
        }

        /// <summary>
        /// Both names go straight to CEntityDA.GetIndices.
        /// </summary>
        public System.Data.DataTable GetIndices(string sEntIndex, string sSource)
        {
            return CEntityDA.GetIndices(sEntIndex, sSource);
        }

        /// <summary>
        /// Checks the entity's own source table, using the surrogate key column without a table
        /// prefix.
        /// </summary>
        public bool ExistsEntityInstance(
            IMetadataEntity entity, 
            object surrogateKeyValue)
        {
            return CEntityDA.ExistsEntityInstance(entity.Source, entity.SurrogateKey, surrogateKeyValue);
        }

        public bool ExistsEntityInstanceVirtual(
            IMetadataEntity entity, 
            object surrogateKeyValue)
        {
            // For Source ORDERS, EntityKeySource ORDERS_KEY and SurrogateKey idOrder, this gives "
            // ORDERS INNER JOIN ORDERS_KEY ON ORDERS.idOrder = ORDERS_KEY.idOrder ", which pairs
            // each instance row with its key-table row.
            var joinClause = string.Format(" {0} INNER JOIN {1} ON {0}.{2} = {1}.{2} ", entity.Source, entity.EntityKeySource, entity.SurrogateKey);
            var entSurrogateKey = entity.Source + "." + entity.SurrogateKey;
            // The key is prefixed with the source table because both joined tables carry a column
            // of that name.
            return CEntityDA.ExistsEntityInstance(joinClause, entSurrogateKey, surrogateKeyValue);
        }

        /// <summary>
        /// Unlike ExistsEntityInstanceVirtual, this passes the caller's join text with the
        /// surrogate key left without a table prefix.
        /// </summary>
        public bool ExistsEntityInstance(
            IMetadataEntity entity,
            string joinClause,
            object surrogateKeyValue)
        {
            return CEntityDA.ExistsEntityInstance(joinClause, entity.SurrogateKey, surrogateKeyValue);
        }


        /// <summary>
        /// Inserts a regular entity row through CEntityDA. Table and key layout come from the
        /// entity, the key value comes from entityMetadata, and the disabled update flag and value
        /// come from disabledInfo. validateBK is passed on as true unless the caller sets it to
        /// false.
        /// </summary>
        public object AddEntity(
                    IMetadataEntity this1,
                    EntityMetadata entityMetadata,
                    CAttribute[] prirenorBusinessKey,
                    DisabledColumnInfo disabledInfo,
                    InstanceCacheColumnInfo instanceCacheInfo,
                    Dictionary<string, CAttribData> htAddCols,
                    bool addExplicitSurrogateKey,
                    Dictionary<string, SystemAttrib> sysAttribValues,
                    bool validateBK = true)
        {
            // The literal true and DateTime.MinValue fill fixed positions in the CEntityDA call,
            // and callers of this facade cannot change them.
            return CEntityDA.AddEntity(this1.Name,
                                       this1.Source,
                                       htAddCols,
                                       this1.SurrogateKey,
                                       this1.EntityKeySource,
                                       this1.KeyAttributeColumns,
                                       entityMetadata.KeyValue,
                                       this1.SurrogateKeyType,
                                       addExplicitSurrogateKey,
                                       disabledInfo.UpdateValue,
                                       disabledInfo.Value,
                                       true,
                                       DateTime.MinValue,
                                       prirenorBusinessKey,
                                       this1.SourceType,
                                       sysAttribValues,
                                       validateBK);
        }

        /// <summary>
        /// Virtual inserts go through VirtualEntityDA with only the metadata, the column values,
        /// addEntityKey and the current local time from DateTime.Now.
        /// </summary>
        public object AddEntity(
                    IMetadataEntity this1,
                    VirtualEntityMetadata entityMetadata,
                    DisabledColumnInfo disabledInfo,
                    InstanceCacheColumnInfo instanceCacheInfo,
                    Dictionary<string, CAttribData> htAddCols,
                    bool addExplicitSurrogateKey,
                    bool addEntityKey,
                    Dictionary<string, SystemAttrib> sysAttribValues)
        {
            return VirtualEntityDA.AddEntity(entityMetadata,
                                             htAddCols,
                                             addEntityKey,
                                             DateTime.Now);
        }

        /// <summary>
        /// Passes null for CEntityDA's seventh argument and DateTime.MinValue as the last one, with
        /// the disabled flag pair taken from disabledInfo.
        /// </summary>
        public bool UpdateEntity(
                    IMetadataEntity this1,
                    EntityMetadata entityMetadata,
                    Dictionary<string, CAttribData> htUpdateCols,
                    DisabledColumnInfo disabledInfo)
        {
            return CEntityDA.UpdateEntity(this1.Source,
                                      this1.SurrogateKey,
                                      this1.EntityKeySource,
                                      this1.KeyAttributeColumns,
                                      entityMetadata.KeyValue,
                                      this1.SurrogateKeyType,
                                      null,
                                      htUpdateCols,
                                      disabledInfo.UpdateValue,
                                      disabledInfo.Value,
                                      DateTime.MinValue);
        }

        /// <summary>
        /// For virtual entities, the column dictionary is flattened into a list, and the business
        /// key columns are built from entityMetadata.BusinessKey by GetBusinessKeyColumnsToUpdate.
        /// </summary>
        public bool UpdateEntity(
                    IMetadataEntity this1,
                    BusinessKeyValue oldBusinessKey,
                    Dictionary<string, CAttribData> htUpdateCols,
                    VirtualEntityMetadata entityMetadata,
                    DisabledColumnInfo disabledInfo,
                    InstanceCacheColumnInfo instanceCacheInfo)
        {
            return VirtualEntityDA.UpdateEntity(entityMetadata,
                                                htUpdateCols.Values.ToList(),
                                                GetBusinessKeyColumnsToUpdate(entityMetadata.BusinessKey),
                                                disabledInfo,
                                                instanceCacheInfo);
        }

        public bool DeleteEntity(
                    IMetadataEntity this1,
                    VirtualEntityMetadata entityMetadata)
        {
            return VirtualEntityDA.DeleteEntity(entityMetadata);
        }

        /// <summary>
        /// Deletes by the key value in entityMetadata, with null in the sixth argument position.
        /// </summary>
        public bool DeleteEntity(
                    IMetadataEntity this1,
                    EntityMetadata entityMetadata)
        {
            return CEntityDA.DeleteEntity(this1.Source,
                                      this1.SurrogateKey,
                                      this1.EntityKeySource,
                                      this1.KeyAttributeColumns,
                                      entityMetadata.KeyValue,
                                      null,
                                      this1.SurrogateKeyType);
        }

        /// <summary>
        /// Reads one instance, also passing the entity type, the closed-instances table, the
        /// surrogate key type and the caller's inheritance join.
        /// </summary>
        public System.Data.DataTable GetEntityInstanceFromTable(
                    IMetadataEntity entity,
                    EntityMetadata entityMetadata,
                    string commaSeparatedColumns,
                    string inheritanceJoin)
        {
            return CEntityDA.GetEntityInstanceFromTable(entity.Source,
                                                              entity.SurrogateKey,
                                                              entity.EntityKeySource,
                                                              entity.KeyAttributeColumns,
                                                              entityMetadata.KeyValue,
                                                              commaSeparatedColumns,
                                                              entity.Type,
                                                              entity.ClosedInstancesTable,
                                                              entity.SurrogateKeyType,
                                                              inheritanceJoin);
        }

        /// <summary>
        /// Virtual reads pass only the metadata and the column list.
        /// </summary>
        public System.Data.DataTable GetEntityInstanceFromTable(
                    IMetadataEntity entity,
                    VirtualEntityMetadata entityMetadata,
                    string commaSeparatedColumns,
                    string inheritanceJoin)
        {
            return VirtualEntityDA.GetEntityInstanceFromTable(entityMetadata, commaSeparatedColumns);
        }

        /// <summary>
        /// Takes the same arguments as GetEntityInstanceFromTable, but puts an empty string where
        /// the inheritance join goes. Success is reported by the return value, and the table comes
        /// back in instanceTable.
        /// </summary>
        public bool TryGetEntityInstanceFromTable(
                    IMetadataEntity entity,
                    EntityMetadata entityMetadata,
                    string commaSeparatedColumns,
                    out System.Data.DataTable instanceTable)
        {
            return CEntityDA.TryGetEntityInstanceFromTable(entity.Source,
                                              entity.SurrogateKey,
                                              entity.EntityKeySource,
                                              entity.KeyAttributeColumns,
                                              entityMetadata.KeyValue,
                                              commaSeparatedColumns,
                                              entity.Type,
                                              entity.ClosedInstancesTable,
                                              entity.SurrogateKeyType,
                                              out instanceTable,
                                              "");
        }

        /// <summary>
        /// Same call as the regular GetEntityInstanceFromTable, except that null is passed in place
        /// of entityMetadata.KeyValue.
        /// </summary>
        public System.Data.DataTable GetEntitySchema(
                    IMetadataEntity entity,
                    EntityMetadata entityMetadata,
                    string commaSeparatedColumns,
                    string inheritanceJoin)
        {
            return CEntityDA.GetEntityInstanceFromTable(entity.Source,
                                              entity.SurrogateKey,
                                              entity.EntityKeySource,
                                              entity.KeyAttributeColumns,
                                              null,
                                              commaSeparatedColumns,
                                              entity.Type,
                                              entity.ClosedInstancesTable,
                                              entity.SurrogateKeyType,
                                              inheritanceJoin);
        }

        /// <summary>
        /// Makes exactly the same call as the virtual GetEntityInstanceFromTable.
        /// </summary>
        public System.Data.DataTable GetEntitySchema(
                    IMetadataEntity entity,
                    VirtualEntityMetadata entityMetadata,
                    string commaSeparatedColumns,
                    string inheritanceJoin)
        {
            return VirtualEntityDA.GetEntityInstanceFromTable(entityMetadata, commaSeparatedColumns);
        }

        /// <summary>
        /// Looks up key information by surrogate key value, using the local columns of the business
        /// key; the trailing false is fixed.
        /// </summary>
        public System.Data.DataTable GetEntityKeyInfoFromSurrogateKeyValue(
                    IMetadataEntity entity,
                    object surrogateKeyValue)
        {
            return CEntityDA.GetEntityKeyInfoFromSurrogateKeyValue(entity.Source,
                                                                entity.SurrogateKey,
                                                                surrogateKeyValue,
                                                                entity.EntityKeySource,
                                                                entity.BusinessKeyMetadata.LocalColumns,
                                                                entity.Type,
                                                                entity.SourceType,
                                                                false);
        }

        /// <summary>
        /// Picks the metadata type by IsVirtual. Both branches cast rightEntity to CEntity, which
        /// throws InvalidCastException for any other IMetadataEntity implementation, and both
        /// create a new FactDA for the call.
        /// </summary>
        public System.Data.DataTable GetChildEntitiesIDsForSingleMultiple(
                    IMetadataEntity rightEntity,
                    CAttribData sourceAttribData,
                    bool bLoadAllAttributes)
        {
            if (rightEntity.IsVirtual)
            {
                return
                    new FactDA().GetChildEntitiesIDsForSingleMultiple(sourceAttribData,
                                                                      VirtualEntityMetadata.FromEntity((CEntity)rightEntity),
                                                                      bLoadAllAttributes,
                                                                      false);
            }

            return new FactDA().GetChildEntitiesIDsForSingleMultiple(sourceAttribData,
                                                                 EntityMetadata.FromEntity((CEntity)rightEntity),
                                                                 bLoadAllAttributes,
                                                                 false);
        }

        /// <summary>
        /// Every entity, virtual or not, is listed through VirtualEntityDA, and all arguments pass
        /// through unchanged.
        /// </summary>
        public System.Data.DataTable GetEntityInstancesTableInt(
                    IMetadataEntity entity,
                    string sDisplayColumn,
                    string sFilterColumn,
                    object oFilterValue,
                    string sOrderColumn,
                    string sFilterText,
                    string sIDsList,
                    bool bFillSchema,
                    bool bClosedInstancesTable,
                    Dictionary<string, Object> htParameters,
                    CAttribData attDataFilterCol,
                    CAttribData attDataOrderCol,
                    int iTopReturnRows,
                    bool forceProviderOracleNumber)
        {
            return VirtualEntityDA.GetEntityInstancesTableInt(entity,
                                                              sDisplayColumn,
                                                              sFilterColumn,
                                                              oFilterValue,
                                                              sOrderColumn,
                                                              sFilterText,
                                                              sIDsList,
                                                              bFillSchema,
                                                              bClosedInstancesTable,
                                                              htParameters,
                                                              attDataFilterCol,
                                                              attDataOrderCol,
                                                              iTopReturnRows,
                                                              forceProviderOracleNumber);
        }

        /// <summary>
        /// Reads one column value by surrogate key. Null takes the place of the entity key table
        /// and the key columns, and the inheritance join is built from entity.Id by
        /// CEntityManager.BuildInheritanceJoin.
        /// </summary>
        public object GetAttributeValue(
                    IMetadataEntity entity,
                    object surrogateKeyValue,
                    string attributeSource)
        {
            return CEntityDA.GetAttributeValue(entity.Source,
                                         entity.SurrogateKey,
                                         null,
                                         null,
                                         surrogateKeyValue,
                                         attributeSource,
                                         entity.Type,
                                         entity.ClosedInstancesTable,
                                         CEntityManager.BuildInheritanceJoin(entity.Id));
        }

        /// <summary>
        /// The rebuild runs only when MustRebuildEntityKeyTable returns true for this configuration
        /// and entity; otherwise nothing happens. When it does run, it uses the entity's business
        /// key metadata and its EntityKeySource table.
        /// </summary>
        public void ReBuildEntityKey(Prirenor.DA.CConfiguration configuration, IMetadataEntity entity)
        {
            if (_rebuildEntityKey.MustRebuildEntityKeyTable(configuration, entity))
            {
                _rebuildEntityKey.ReBuildWithIndexes(configuration, entity, entity.BusinessKeyMetadata, entity.EntityKeySource);
            }
        }

        /// <summary>
        /// Obtains a counter about a entity of datasource
        /// </summary>
        /// <param name="sEntSource">Entity source</param>
        /// <param name="sFilterText">Filter text</param>
        /// <returns>Entity table counter</returns>
        public int GetEntityTableCount(string sEntSource, string sFilterText)
        {
            // Counts rows through VirtualEntityDA for whatever source name and filter text are
            // given.
            return VirtualEntityDA.GetEntityTableCount(sEntSource, sFilterText);
        }

        /// <summary>
        /// Turns each business key element into a CAttribData that keeps its local column name,
        /// value, column type and max length.
        /// </summary>
        private static List<CAttribData> GetBusinessKeyColumnsToUpdate(BusinessKeyValue businessKey)
        {
            // Capacity is preset to Size. A key of size 2 gives two entries in index order 0 then
            // 1, and size 0 gives an empty list.
            var result = new List<CAttribData>(businessKey.Size);

            for (var i = 0; i < businessKey.Size; i++)
            {
                var sColumnName = businessKey[i].LocalColumnName;

                var oValue = businessKey[i].Value;

                // An empty name and two zeros fill the leading CAttribData arguments, and null
                // fills the last one; only column identity, value, type and length come from the
                // key element.
                result.Add(new CAttribData("", 0, 0, oValue, businessKey[i].ColumnType, businessKey[i].MaxLength, sColumnName, null));
            }

            return result;
        }
    }
}
