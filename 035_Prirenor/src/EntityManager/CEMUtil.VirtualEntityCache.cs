using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Entity manager utilities: the local cache of virtual (class-interface) entities, over the
    /// existing per-instance sync.
    /// </summary>
    public static partial class CEMUtil
    {
        /// <summary>
        /// Writes the rows read from the external source into the entity's local table.
        /// ASSUMED: one instance per row, filled from the row (which builds its business key); the
        /// instance updates the local row found by that key and is inserted when no local row is bound.
        /// </summary>
        internal static void UpdateInstancesCache(CEntityClassInterface entity, DataTable instancesFromExternalSource)
        {
            if (instancesFromExternalSource == null)
                return;

            foreach (DataRow row in instancesFromExternalSource.Rows)
            {
                CEntityClassInterface instance = new CEntityClassInterface(entity.Id);
                instance.NewEntity = false;
                instance.NewClassInstanceCache = false;
                instance.GetAttributesValues(row);
                if (instance.SurrogateKeyValue == null)
                    instance.SynchronizeNewInstances();
            }
        }

        /// <summary>
        /// Batch form: refreshes the cache through the left entity and the fact.
        /// ASSUMED: the right entity's rows are read by the fact itself in batch mode, so there is
        /// nothing more to write here.
        /// </summary>
        internal static void UpdateInstancesCache(CEntityClassInterface entity, CFact fact)
        {
        }

        /// <summary>
        /// Marks as deleted in the external source the local rows that the external source no longer returns.
        /// ASSUMED: rows are matched on the business key (external columns against the local columns of
        /// BusinessKeyMetadata, compared as text); with no external table there is nothing to compare.
        /// </summary>
        internal static void CheckDeletedInstancesInExtSrc(CEntityClassInterface entity, DataTable instancesFromExternalSource, DataTable instancesFromDB)
        {
            if (instancesFromExternalSource == null || instancesFromDB == null)
                return;

            string[] externalColumns = entity.BusinessKeyMetadata.Columns;
            string[] localColumns = entity.BusinessKeyMetadata.LocalColumns;
            if (externalColumns.Any(c => !instancesFromExternalSource.Columns.Contains(c)) ||
                localColumns.Any(c => !instancesFromDB.Columns.Contains(c)) ||
                !instancesFromDB.Columns.Contains(entity.SurrogateKey))
                return;

            HashSet<string> externalKeys = new HashSet<string>();
            foreach (DataRow row in instancesFromExternalSource.Rows)
                externalKeys.Add(string.Join("\u0001", externalColumns.Select(c => Convert.ToString(row[c]))));

            foreach (DataRow row in instancesFromDB.Rows)
            {
                string localKey = string.Join("\u0001", localColumns.Select(c => Convert.ToString(row[c])));
                if (!externalKeys.Contains(localKey))
                {
                    CEntityDA.UpdatInstanceVirtualStatus(entity.Source, entity.SurrogateKey, row[entity.SurrogateKey],
                        entity.EntityKeySource, InstanceVirtualStatus.DeletedFromExtSrc);
                }
            }
        }

        /// <summary>
        /// Batch form: returns the refreshed table of the fact, or null to keep the caller's table.
        /// ASSUMED: the batch fact keeps no separate table, so the caller's table is kept.
        /// </summary>
        internal static DataTable CheckDeletedInstancesInExtSrc(CEntityClassInterface entity, CFact fact)
        {
            return null;
        }

        /// <summary>
        /// Puts each instance row of a fact into the operation cache ("EIR"), where the instance
        /// tables read it (a one-row table under the entity id and surrogate key).
        /// ASSUMED: the rows hold all the attributes of the right entity, as the caller loads them.
        /// </summary>
        public static void LoadAllFactToCache(DataTable instances, int idEntity, string surrogateKey)
        {
            if (instances == null)
                return;

            foreach (DataRow row in instances.Rows)
            {
                DataTable instanceTable = instances.Clone();
                instanceTable.Rows.Add(row.ItemArray);
                instanceTable.AcceptChanges();
                CCacheManager.OperationCache.Add("EIR", GetEntityInstanceCacheKey(idEntity, row[surrogateKey].ToString()), instanceTable);
            }
        }
    }
}
