using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// The entity manager: loads, caches and saves entity instances (CEntity) and hands out entity
    /// metadata.
    /// </summary>
    public partial class CEntityManager
    {
        /// <summary>
        /// Key of an entity instance as the key lookups return it: the surrogate key value, the
        /// business key it was found by, the instance cache date and whether the key was created by
        /// the lookup. A struct, so callers assign every field before use.
        /// </summary>
        internal struct EntityKeyInfo
        {
            public object SurrogateKeyValue;
            public BusinessKeyValue BusinessKey;
            public DateTime InstanceCacheDate;
            public bool IsNewEntityKeyInfo;
        }
    
        /// <summary>
        /// Entity metadata cache region (one entity definition per id). Its own region: CEntity keeps
        /// the instance count under "EC" and the entity table under "ET", by the same id.
        /// </summary>
        private const string EntityCacheRegion = "EMD";

        /// <summary>Entity instance cache region (key: CEMUtil.GetEntityInstanceCacheKey).</summary>
        private const string InstanceCacheRegion = "EI";

        /// <summary>
        /// Whether instances are also kept in the volatile "EIC" region of the global cache.
        /// </summary>
        public const bool USE_VOLATILE_CACHE = false;

        /// <summary>
        /// While set, CEntity.Update leaves plain updates to the batch that set it ("patch for
        /// batch updates").
        /// </summary>
        public static bool UpdateBatchEnabled { get; set; }

        #region Entity metadata

        /// <summary>
        /// The metadata of an entity, loaded once and kept in the global cache. DB table entities
        /// are CEntityDBTable; external source entities are CEntityClassInterface,
        /// or ReplicatedEntity when they are replicated.
        /// </summary>
        public static CEntity GetEntityForMetadata(int idEntity)
        {
            string key = idEntity.ToString(CultureInfo.InvariantCulture);
            CEntity entity = (CEntity)CCacheManager.GlobalCache.GetData(EntityCacheRegion, key);
            if (entity == null)
            {
                entity = CreateEntity(idEntity);
                CCacheManager.GlobalCache.Add(EntityCacheRegion, key, entity);
            }

            return entity;
        }

        public static CEntity GetEntityForMetadata(string entityName)
        {
            return GetEntityForMetadata(CEntityDA.GetEntityIdByName(entityName));
        }

        private static CEntity CreateEntity(int idEntity)
        {
            if (CEntityDA.GetEntityType(idEntity) != EntitySourceType.ExternalSource)
            {
                return new CEntityDBTable(idEntity);
            }

            CEntity entity = new CEntityClassInterface(idEntity);
            return entity.Replicated ? new ReplicatedEntity(idEntity) : entity;
        }

        /// <summary>A new (not stored) instance of the entity.</summary>
        public static CEntity GetEntity(int idEntity)
        {
            return (CEntity)GetEntityForMetadata(idEntity).Clone();
        }

        public static CEntity GetEntity(string entityName)
        {
            return GetEntity(CEntityDA.GetEntityIdByName(entityName));
        }

        public static CEntity GetEntity(Guid guidEntity)
        {
            return GetEntity(GetEntityIdFromGuid(guidEntity));
        }

        public static int GetEntityIdFromGuid(Guid guidEntity)
        {
            return CEntityDA.GetEntityIdByGuid(guidEntity);
        }

        public static Guid GetEntityGuidFromId(long idEntity)
        {
            return CEntityDA.GetEntityGuidById(idEntity);
        }

        public static Guid GetAttributeGuidFromId(int idAttribute)
        {
            return CAttributeDA.GetAttributeGuid(idAttribute);
        }

        public static Guid GetFactGuidFromId(int idFact)
        {
            return new CFactDA().GetFactGuid(idFact);
        }

        /// <summary>The source (table) name of the entity with that guid.</summary>
        public static string GetSrcNameByGuid(Guid guidEntity)
        {
            return GetEntityForMetadata(GetEntityIdFromGuid(guidEntity)).Source;
        }

        /// <summary>Drops the cached metadata of the entity, so the next use reads it again.</summary>
        public static void UpdateCache(CEntity entity)
        {
            CCacheManager.GlobalCache.Remove(EntityCacheRegion, entity.Id.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The attribute metadata rows of every entity, by entity id (Hashtable of List&lt;DataRow&gt;).
        /// </summary>
        public static Hashtable LoadAllEntitiesAttribs()
        {
            Hashtable result = new Hashtable();
            foreach (DataRow row in CEntityDA.GetAllEntitiesAttributesMetadata().Rows)
            {
                int idEntity = Convert.ToInt32(row["idEnt"], CultureInfo.InvariantCulture);
                List<DataRow> rows = (List<DataRow>)result[idEntity];
                if (rows == null)
                {
                    result[idEntity] = rows = new List<DataRow>();
                }

                rows.Add(row);
            }

            return result;
        }

        /// <summary>
        /// The join of an extended (inherited) entity with the tables of the entities it extends,
        /// from the entity up to the top of its hierarchy; empty when it extends none.
        /// </summary>
        public static string BuildInheritanceJoin(int idEntity)
        {
            CEntity entity = GetEntityForMetadata(idEntity);
            string join = string.Empty;
            while (entity.Extend > 0)
            {
                CEntity parent = GetEntityForMetadata(entity.Extend);
                join += string.Format(CultureInfo.InvariantCulture, " INNER JOIN {0} ON {0}.{1} = {2}.{3}",
                    parent.QuotedSource, parent.SurrogateKey, entity.QuotedSource, entity.SurrogateKey);
                entity = parent;
            }

            return join;
        }

        #endregion

        #region Entity instances

        /// <summary>The stored instance of the entity with that surrogate key.</summary>
        public static CEntity GetEntity(int idEntity, object surrogateKeyValue)
        {
            CEntity metadata = GetEntityForMetadata(idEntity);
            object key = CEMUtil.CheckEntityKeyType(metadata.SurrogateKeyType, surrogateKeyValue, idEntity);
            string cacheKey = CEMUtil.GetEntityInstanceCacheKey(idEntity, key);
            CEntity instance;
            if (!TryGetEntityInstanceFromCache(cacheKey, out instance))
            {
                instance = (CEntity)metadata.Clone();
                instance.SetInstanceKey(key);
                AddEntityInstanceToCache(instance, cacheKey);
            }

            return instance;
        }

        public static CEntity GetEntity(string entityName, object surrogateKeyValue)
        {
            return GetEntity(CEntityDA.GetEntityIdByName(entityName), surrogateKeyValue);
        }

        public static CEntity GetEntity(CEntity entity, object surrogateKeyValue)
        {
            return GetEntity(entity.Id, surrogateKeyValue);
        }

        /// <summary>The stored instance whose key attributes hold these values (in key order).</summary>
        public static CEntity GetEntity(int idEntity, object[] keyAttributeValues)
        {
            CEntity metadata = GetEntityForMetadata(idEntity);
            if (metadata.IsVirtual)
            {
                EntityKeyInfo keyInfo = new VirtualEntityManager(new CEntityManager()).GetSurrogateKeyInfoFromKeyAttribs(idEntity, keyAttributeValues);
                return GetEntity(idEntity, keyInfo.SurrogateKeyValue);
            }

            EDataType[] types = metadata.KeyAttributes.Select(attribute => attribute.Type).ToArray();
            DataTable keys = CEntityDA.GetEntityKeyInfoFromKeyAttribs(metadata.Source, metadata.SurrogateKey, metadata.KeyAttributeColumns,
                keyAttributeValues, types, metadata.Type, metadata.SourceType, metadata.ClosedInstancesTable, metadata.EntityKeySource);
            if (keys == null || keys.Rows.Count == 0)
            {
                throw new CEntityManagerException(BaseApplicationException.ENumberError.eCEntityDoesNotLoad,
                    string.Format(CultureInfo.InvariantCulture, "CEntityManager (Entity ID {0} Keys {1}) - Key attributes values not found.", idEntity, string.Join(",", keyAttributeValues)));
            }

            return GetEntity(idEntity, keys.Rows[0][metadata.SurrogateKey]);
        }

        /// <summary>The instance of a virtual entity with that business key.</summary>
        internal static CEntity GetEntity(int idEntity, BusinessKeyValue businessKey)
        {
            return new VirtualEntityManager(new CEntityManager()).GetEntityInstanceFromCache(idEntity, businessKey, null);
        }

        /// <summary>The stored instance whose attribute (column) holds that value.</summary>
        public static CEntity GetEntity(string entityName, string attributeSource, object value)
        {
            CEntity metadata = GetEntityForMetadata(entityName);
            DataTable keys = CEntityDA.GetEntityKeyInfoFromAttribValue(metadata.Source, metadata.SurrogateKey, metadata.EntityKeySource,
                metadata.KeyAttributeColumns, attributeSource, value, metadata.Type, metadata.SourceType, metadata.ClosedInstancesTable);
            return keys == null || keys.Rows.Count == 0 ? null : GetEntity(metadata.Id, keys.Rows[0][metadata.SurrogateKey]);
        }

        /// <summary>An instance filled from a row already read (list loads).</summary>
        public static CEntity GetEntityFromDataRow(int idEntity, object surrogateKeyValue, DataRow row)
        {
            CEntity instance = GetEntity(idEntity, surrogateKeyValue);
            instance.GetAttributesValues(row);
            return instance;
        }

        /// <summary>
        /// Builds the instance a key lookup gave (VirtualEntityManager), filled from the row when
        /// there is one.
        /// </summary>
        internal CEntity BuildEntityInstance(int idEntity, EntityKeyInfo keyInfo, DataRow row)
        {
            CEntity instance = (CEntity)GetEntityForMetadata(idEntity).Clone();
            instance.SetInstanceKey(keyInfo.SurrogateKeyValue);
            if (row != null)
            {
                instance.GetAttributesValues(row);
            }

            return instance;
        }

        /// <summary>Counts the instances of the entity whose column holds that value.</summary>
        public static int ExistsEntityInstance(string entityName, string columnName, object value)
        {
            return CEntityDA.ExistsEntityInstance(entityName, columnName, value) ? 1 : 0;
        }

        /// <summary>Counts the instances of the entity whose attribute's column holds that value (049's forms).</summary>
        public static int ExistsEntityInstance(int idEntity, int idAttribute, object value)
        {
            return CEntityDA.ExistsEntityInstance(GetEntityForMetadata(idEntity).Source, CEntityManagerMD.GetAttributeMD(idAttribute).Source, value) ? 1 : 0;
        }

        /// <summary>The stored instance of the entity (by id) whose attribute (column) holds that value.</summary>
        public static CEntity GetEntity(int idEntity, string attributeSource, object value)
        {
            return GetEntity(GetEntityForMetadata(idEntity).Name, attributeSource, value);
        }

        public static bool ExistsEntityInstanceFast(int idEntity, object surrogateKeyValue)
        {
            return GetEntityForMetadata(idEntity).ExistsEntityInstanceFast(surrogateKeyValue);
        }

        public static bool ExistsEntityInstanceFast(string entityName, object surrogateKeyValue)
        {
            return GetEntityForMetadata(entityName).ExistsEntityInstanceFast(surrogateKeyValue);
        }

        /// <summary>
        /// Follows a DOT separated path of relation attributes from the instance and returns the
        /// entity that holds the last attribute; with getInstance the related instance, otherwise
        /// its metadata.
        /// </summary>
        public static CEntity GetEntityFromPath(CEntity entity, object surrogateKeyValue, string path, bool getInstance, bool createIfNull)
        {
            string[] parts = path.Split('.');
            CEntity current = surrogateKeyValue == null ? entity : GetEntity(entity.Id, surrogateKeyValue);
            for (int i = 0; i < parts.Length - 1; i++)
            {
                CAttribute attribute = current.Attributes[parts[i]];
                object value = surrogateKeyValue == null ? null : attribute.Value;
                current = UtilCommons.IsNull(value) ? GetEntity(attribute.IdRelatedEntity) : GetEntity(attribute.IdRelatedEntity, value);
                if (UtilCommons.IsNull(value))
                {
                    surrogateKeyValue = null;
                }
            }

            return current;
        }

        /// <summary>
        /// The entity a DOT separated path leads to, its first segment naming the root entity and the
        /// rest followed through attributes and facts (017's mapping facade); the root instance when
        /// a key is given.
        /// </summary>
        public static CEntity GetEntityFromPathWithFacts(string path, object surrogateKeyValue)
        {
            int dot = path.IndexOf('.');
            string entityName = dot < 0 ? path : path.Substring(0, dot);
            CEntity root = surrogateKeyValue == null ? GetEntity(entityName) : GetEntity(entityName, surrogateKeyValue);
            return dot < 0 ? root : PrireNor.PAL.Util.BACEntityManagerUtil.GetEMEntityXPath(root, path.Substring(dot + 1));
        }

        /// <summary>The value at a DOT separated path of attributes of a stored instance.</summary>
        public static object getAttrib(string entityName, object surrogateKeyValue, string path)
        {
            CEntity holder = GetEntityFromPath(GetEntity(entityName), surrogateKeyValue, path, true, false);
            return holder.Attributes[path.Substring(path.LastIndexOf('.') + 1)].Value;
        }

        /// <summary>The attribute at a DOT separated path of attributes of the entity.</summary>
        public static CAttribute GetAttribute(CEntity entity, string path)
        {
            CEntity holder = GetEntityFromPath(entity, null, path, false, false);
            return holder.Attributes[path.Substring(path.LastIndexOf('.') + 1)];
        }

        /// <summary>The XML schema of the entity, limited to the given attribute/fact tree when nodes are given.</summary>
        public static System.Xml.XmlDocument GetEntitySchema(string entityName, bool includeRelatedEntities, bool includeFacts, Prirenor.BusinessEntities.Entities.EntitiesTree[] nodes)
        {
            return GetEntity(entityName).GetXmlSchema(includeRelatedEntities, includeFacts, nodes);
        }

        /// <summary>The entity and the entities it extends, up to the top of its hierarchy.</summary>
        public static CEntity[] GetInheritedEntities(int idEntity)
        {
            List<CEntity> entities = new List<CEntity>();
            for (CEntity entity = GetEntity(idEntity); entity != null; entity = entity.Extend > 0 ? GetEntity(entity.Extend) : null)
            {
                entities.Add(entity);
            }

            return entities.ToArray();
        }

        /// <summary>
        /// Points the entity manager at another database: the data access takes the configuration
        /// and the metadata and instances cached for the previous one are dropped.
        /// </summary>
        public static void ResetDataBaseConnectionAndEntityManager(Prirenor.DA.CConfiguration configuration)
        {
            CEntityDA.ResetConnection(configuration);
            CCacheManager.OperationCache.Flush();
            CCacheManager.GlobalCache.FlushLocalCache();
        }

        /// <summary>Sets one attribute of a stored instance and saves it.</summary>
        public static void setAttrib(string entityName, object surrogateKeyValue, string attributeName, object value)
        {
            CEntity instance = GetEntity(entityName, surrogateKeyValue);
            instance.Attributes[attributeName].Value = value;
            instance.Update();
        }

        #endregion

        #region Instance caches

        public static bool TryGetEntityInstanceFromCache(string instanceCacheKey, out CEntity instance)
        {
            instance = (CEntity)(CCacheManager.OperationCache.GetData(InstanceCacheRegion, instanceCacheKey)
                ?? CCacheManager.GlobalCache.GetData(InstanceCacheRegion, instanceCacheKey));
            return instance != null;
        }

        public static bool TryGetEntityInstanceFromCache(int idEntity, object surrogateKeyValue, out CEntity instance)
        {
            return TryGetEntityInstanceFromCache(CEMUtil.GetEntityInstanceCacheKey(idEntity, surrogateKeyValue), out instance);
        }

        public static void AddEntityInstanceToCache(CEntity instance, string instanceCacheKey)
        {
            CCacheManager.OperationCache.Add(InstanceCacheRegion, instanceCacheKey, instance);
        }

        public static void RemoveEntityInstanceFromCache(CEntity instance)
        {
            string instanceCacheKey = CEMUtil.GetEntityInstanceCacheKey(instance.Id, instance.SurrogateKeyValue);
            CCacheManager.OperationCache.Remove(InstanceCacheRegion, instanceCacheKey);
            CCacheManager.GlobalCache.Remove(InstanceCacheRegion, instanceCacheKey);
        }

        /// <summary>Keeps the instance for the rest of the operation (CEntity.Dispose leaves it alone).</summary>
        public static void AddEntityToOperationCache(CEntity instance)
        {
            CCacheManager.OperationCache.Add(InstanceCacheRegion, CEMUtil.GetEntityInstanceCacheKey(instance.Id, instance.SurrogateKeyValue), instance);
        }

        public static void RemoveEntityFromOperationCache(CEntity instance)
        {
            CCacheManager.OperationCache.Remove(InstanceCacheRegion, CEMUtil.GetEntityInstanceCacheKey(instance.Id, instance.SurrogateKeyValue));
        }

        #endregion

        #region External transactions

        /// <summary>
        /// Commits the external providers opened in this operation (CEntityAssemblyManager keeps them
        /// in the operation cache).
        /// </summary>
        public static void CommitExternalTransactions()
        {
            CEntityAssemblyManager.CommitExternalTransactions();
        }

        /// <summary>Rolls back the external providers opened in this operation.</summary>
        public static void RollbackExternalTransactions()
        {
            CEntityAssemblyManager.RollbackExternalTransactions();
        }

        #endregion

        /// <summary>Whether the attribute of the entity is stored encrypted (called by reflection from 037's history log).</summary>
        public static bool IsEntityAttributeEncrypted(string entityName, string attributeName)
        {
            return GetEntityForMetadata(entityName).Attributes[attributeName].AttributeType.IsEncrypted;
        }
    }
}
