using System.Data;
using PrireNor.EntityManager.DA.EntityDACache.Util;
using Prirenor.Injection;
using Prirenor.DA;

namespace PrireNor.EntityManager.DA.EntityDACache.Implementation
{
    /// <summary>
    /// An instance of IDatabaseDataProvider that profits from an in-memory cache of the requested queries.
    /// The goal of this instance is to minimize the number of queries to a database server.
    /// </summary>
    internal class CachedDatabaseDataProvider : IDatabaseDataProvider
    {
        /// <summary>
        /// Cache the entity source type
        /// </summary>
        private CachedDataTable _entitySourceTypeDatatableCache;

        /// <summary>
        /// Cache the entity metadata
        /// </summary>
        private CachedDataTable _entityMetadataDatatableCache;

        /// <summary>
        /// Cache the entity business key attributes
        /// </summary>
        private CachedDataTable _entityBusinessKeyAttributesDatatableCache;

        /// <summary>
        /// Cache the entity name
        /// </summary>
        private CachedEntityName _entityNameDictionaryCache;

        /// <summary>
        /// All caches are lazy, so no query runs at construction; each loads the full table on
        /// first use.
        /// </summary>
        internal CachedDatabaseDataProvider(CConfiguration databaseConfiguration)
        {
            _entitySourceTypeDatatableCache = new CachedDataTable(
                databaseConfiguration,
                SqlQueryProvider.GetAllEntitySourceTypeSql(),
                "ENTITYTYPE", "idEnt");
            _entityMetadataDatatableCache = new CachedDataTable(
                databaseConfiguration,
                SqlQueryProvider.GetAllEntityMetadataSql(true),
                "ENTITYDATA", "idEnt");
            _entityBusinessKeyAttributesDatatableCache = new CachedDataTable(
                databaseConfiguration,
                SqlQueryProvider.GetAllEntityBusinessKeyAttributesSql(true),
                "ENTITYBIZKEY", "idEnt");
            _entityNameDictionaryCache = new CachedEntityName(
                databaseConfiguration,
                SqlQueryProvider.GetAllEntityNameSql(),
                "entName", "ident");
        }

        /// <summary>
        /// Returns the source type and replication attributes of an entity, based on its id
        /// </summary>
        /// <param name="entityId">Entity id</param>
        /// <returns>
        /// A DataRow with the source type and replication attributes with columns =
        /// "idEnt", "entSrcType", "entReplicated"
        /// </returns>
        public DataRow GetEntitySourceTypeRow(int entityId)
        {
            // Throws ArgumentOutOfRangeException when the entity id is not cached, where the
            // uncached provider throws on Rows[0] instead.
            return _entitySourceTypeDatatableCache.GetEntityRowsList(entityId)[0];
        }

        /// <summary>
        /// Returns the entity metadata, including its extended metadata columns
        /// </summary>
        /// <param name="entityId">Entity id</param>
        /// <returns>A DataTable containing the entity metadata</returns>
        public DataTable GetEntityMetadataTable(int entityId, bool includeMetadata)
        {
            // includeMetadata is ignored here: the cache was built with extended metadata, so
            // those columns are always filled.
            return _entityMetadataDatatableCache.GetEntityRowsTable(entityId);
        }

        /// <summary>
        /// Returns the attributes that form the business key of the entity
        /// </summary>
        /// <param name="entityId">Entity id</param>
        /// <returns>A DataTable containing an entity's business key attributes</returns>
        public DataTable GetEntityBusinessKeyAttributesTable(int entityId)
        {
            // The cache was built assuming a DELETED column exists, while the uncached provider
            // checks for one first.
            return _entityBusinessKeyAttributesDatatableCache.GetEntityRowsTable(entityId);
        }

        /// <summary>
        /// Returns the id of an entity given its name
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <returns>An entity ID; an exception is thrown if the entity does not exist</returns>
        public int GetEntityId(string entityName)
        {
            // Throws CEntityManagerException for an unknown name, whereas the uncached provider
            // returns -1.
            return _entityNameDictionaryCache.GetEntityId(entityName);
        }
    }
}
