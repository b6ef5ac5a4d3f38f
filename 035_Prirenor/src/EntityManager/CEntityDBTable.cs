/*
 * Implements a table-backed entity by overriding CEntity hooks, sending deletes, updates, inserts,
 * index lookups and existence checks through _entityDAFacade.Value. Each facade call passes
 * metadata built from this instance with EntityMetadata.FromEntity. Reads of attribute values and
 * schemas check a cache first. Mirror and Remote entities may use the table manager's instance
 * cache, while other reads use the operation cache under "EIR". Only on an operation-cache miss is
 * the table queried, after which encrypted columns are adjusted. Row results are wrapped as
 * DataTableResult objects marked IsLocal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.EntityManager.DA;
using PrireNor.Log;
using PrireNor.EntityManager.SharedMD;
using Prirenor.Interfaces.Entities;

namespace PrireNor.EntityManager
{
    public sealed class CEntityDBTable : CEntity
    {
        internal CEntityDBTable(int idEntity)
            : base(idEntity)
        {
        }

        internal CEntityDBTable(CEntitySharedMD entitySharedMD, object surrogateKeyValue)
            : base(entitySharedMD, surrogateKeyValue)
        {
        }

        /// <summary>
        /// Returns false for every instance of this class, whatever its Type.
        /// </summary>
        internal override bool IsVirtualized
        {
            get
            {
                return false;
            }
        }

        protected override bool DeleteEntity()
        {
            return _entityDAFacade.Value.DeleteEntity(this, DA.EntityMetadata.FromEntity(this));
        }

        public override DataTable GetIndices(string sEntIndex, string sSource)
        {
            return _entityDAFacade.Value.GetIndices(sEntIndex, sSource);
        }

        protected override bool UpdateEntity(Dictionary<string, CAttribData> htUpdateCols, bool bDisabledChange)
        {
            return _entityDAFacade.Value.UpdateEntity(this,
                DA.EntityMetadata.FromEntity(this),
                htUpdateCols,
                new DisabledColumnInfo { UpdateValue = bDisabledChange, Value = m_bDisabled });
        }

        protected override object AddEntity(Dictionary<string, CAttribData> htAddCols, Dictionary<string, SystemAttrib> sysAttribValues, bool validateBK = true)
        {
            // Only Mirror entities set UpdateValue for the disabled column named "dsbl" plus
            // Source, with m_bDisabled as its value. The BAInstanceCacheDate column gets
            // UpdateValue true only when InstanceCacheTimeOut is positive, so a timeout of 0
            // leaves it false.
            var disabled = this.Type == Prirenor.Interfaces.Entities.EntityType.Mirror;
            return _entityDAFacade.Value.AddEntity(
                    this,
                    DA.EntityMetadata.FromEntity(this),
                    BizKeyAttributes,
                    new DisabledColumnInfo { ColumnName = "dsbl" + Source, UpdateValue = disabled, Value = m_bDisabled },
                    new InstanceCacheColumnInfo { ColumnName = "BAInstanceCacheDate", UpdateValue = InstanceCacheTimeOut > 0, Value = DateTime.Now },
                    htAddCols,
                    m_bAddExplicitSurrogateKey,
                    sysAttribValues,
                    validateBK);
        }

        protected override DataTableResult GetAttributesValues(string sColList)
        {
            DataTable dt;
            // Mirror and Remote entities read the instance cache only when UseCacheToGetTable
            // allows it. Otherwise they fall through to the same operation-cache-then-table path
            // used by other types.
            if ((Type == EntityType.Mirror || Type == EntityType.Remote) && CEntityTableManager.UseCacheToGetTable((CEntity)this))
            {
                dt = this.TableManager.GetEntityInstanceFromCache(this.SurrogateKeyValue);
            }
            else
            {
                dt = (DataTable)PrireNor.Cache.CCacheManager.OperationCache.GetData("EIR", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                // A table found in the operation cache is returned as is. Only a freshly queried
                // table goes through ChangeEncryptedColumnsFromInstances, which may replace dt
                // through its ref parameter.
                if (dt == null)
                {
                    dt = _entityDAFacade.Value.GetEntityInstanceFromTable(this, DA.EntityMetadata.FromEntity(this), sColList, CEntityManager.BuildInheritanceJoin(Id));
                    ChangeEncryptedColumnsFromInstances(this, ref dt);
                }
            }

            return new DataTableResult
            {
                Data = dt,
                IsLocal = true
            };
        }

        protected override DataTableResult GetAttributesValuesFromDataRow(DataRow instanceRow)
        {
            // Clone copies only the schema, so ImportRow is needed to add a copy of the single
            // row, giving a one-row table separate from the source.
            var dt = instanceRow.Table.Clone();
            dt.ImportRow(instanceRow);
            return new DataTableResult
            {
                Data = dt,
                IsLocal = true
            };
        }

        protected override bool TryGetAttributesValues(string columnList, out DataTableResult result)
        {
            result = null;
            DataTable dt;
            // Here the cache choice depends on the SOA logger rather than UseCacheToGetTable: when
            // FlagSOA is 1, Mirror and Remote entities take the operation-cache/table path. On the
            // instance-cache path, a null or empty table returns false without querying the table.
            if ((Type == EntityType.Mirror || Type == EntityType.Remote) && !IsEntityUpdateFromSoa())
            {
                dt = TableManager.GetEntityInstanceFromCache(SurrogateKeyValue);
                if (dt == null || dt.Rows.Count == 0)
                    return false;
            }
            else
            {
                dt = (DataTable)PrireNor.Cache.CCacheManager.OperationCache.GetData("EIR", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                if (dt == null)
                {
                    // A failed table lookup returns false with result still null, and encrypted
                    // columns are left untouched.
                    if (!_entityDAFacade.Value.TryGetEntityInstanceFromTable(this, DA.EntityMetadata.FromEntity(this), columnList, out dt))
                    {
                        return false;
                    }
                    ChangeEncryptedColumnsFromInstances(this, ref dt);
                }
            }
            result = new DataTableResult
            {
                Data = dt,
                IsLocal = true
            };
            return true;
        }
        private bool IsEntityUpdateFromSoa()
        {
           return CSOALogger.getSOALogger().FlagSOA == 1;
        }
        protected override DataTable GetEntitySchema(string columnList)
        {
            DataTable dt;
            if (Type == EntityType.Mirror || Type == EntityType.Remote)
                dt = TableManager.GetEntityInstanceFromCache(null);
            else
            {
                dt = (DataTable)PrireNor.Cache.CCacheManager.OperationCache.GetData("EIR", CEMUtil.GetEntityInstanceCacheKey(Id, SurrogateKeyValue));
                if (dt == null)
                {
                    dt = _entityDAFacade.Value.GetEntitySchema(this, DA.EntityMetadata.FromEntity(this), columnList, "");
                    ChangeEncryptedColumnsFromSchemas(this, ref dt);
                }
            }
            // Clone keeps only the column structure, so every path yields an empty table with the
            // schema. A null dt would throw here.
            return dt.Clone();
        }

        /// <summary>
        /// The entity's own table is checked first. Only Local entities fall back to the
        /// closed-items table that CEMUtil derives from Source and Type.
        /// </summary>
        public override bool ExistsEntityInstanceFast(object surrogateKeyValue)
        {
            var exists = _entityDAFacade.Value.ExistsEntityInstance(this, surrogateKeyValue);

            // Then check in closed table
            if (!exists && Type == EntityType.Local)
            {
                var closedTable = CEMUtil.GetClosedItemsTable(Source, Type);
                exists = _entityDAFacade.Value.ExistsEntityInstance(this, closedTable, surrogateKeyValue);
            }

            return exists;
        }

        protected override bool GetDisabledFlag(DataRow drAttribValueRow)
        {
            var isDisabled = false;
            // Convert.ToBoolean throws on a DBNull value rather than reading it as false.
            isDisabled = Convert.ToBoolean(drAttribValueRow[DisabledColumnName]);

            return isDisabled;
        }

        protected override Guid GetGuid(DataRow drAttribValueRow)
        {
            // The column's text must be a valid GUID; an empty or malformed value makes Guid.Parse
            // throw FormatException.
            return Guid.Parse(drAttribValueRow[SurrogateGuidKey].ToString());
        }

        /// <summary>
        /// Database names pass through unchanged in both directions, so quoting and unquoting have
        /// no effect for this entity kind.
        /// </summary>
        internal override string QuoteDBNameOnExternalSource(string dbName)
        {
            return dbName;
        }

        internal override string UnquoteDBNameOnExternalSource(string dbName)
        {
            return dbName;
        }

        /// <summary>
        /// Reports every key attribute as filled without reading or changing htAddCols.
        /// </summary>
        protected override bool SetEmptyKeyAttribsAndReturnTrueIfAllKeyAttributesAreFilled(Dictionary<string, CAttribData> htAddCols)
        {
            return true;
        }
    }
}
