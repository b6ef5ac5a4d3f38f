/*
 * Maps entity names to ids from one query, loaded on the first lookup under double-checked
 * locking. Lookups upper-case the name, and a missing name or an id that failed to parse both
 * raise CEntityManagerException with ERR_ENTITY_DOESNT_EXIST.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;

namespace PrireNor.EntityManager.DA.EntityDACache.Util
{
    /// <summary>
    /// Lazy loaded cache the related with EntityName - EntityId cache in memory
    /// </summary>
    internal class CachedEntityName
    {
        private object _lockObject = new object();

        private Dictionary<string, int> _cachedData;
        private Dictionary<string, int> CachedData
        {
            get
            {
                if (this._cachedData == null)
                {
                    lock (this._lockObject)
                    {
                        if (this._cachedData == null)
                        {
                            //Load the cache if is null
                            this._cachedData = this.LoadTableCache();
                        }
                    }
                }

                return this._cachedData;
            }
        }

        private CConfiguration _databaseConfiguration;
        private string _sqlText;
        private string _entityNameColumn;
        private string _entityIdColumn;

        internal CachedEntityName(CConfiguration databaseConfiguration, string sql, string entityNameColumn, string entityIdColumn)
        {
            this._databaseConfiguration = databaseConfiguration;
            this._sqlText = sql;
            this._entityNameColumn = entityNameColumn;
            this._entityIdColumn = entityIdColumn;
        }

        /// <summary>
        /// Returns the entity Id of an entity
        /// </summary>
        /// <param name="entityName">Name of the entity</param>
        /// <returns>Entity Id</returns>
        internal int GetEntityId(string entityName)
        {
            int entityId = -1;
            // Keys are the name column text as returned and the dictionary uses the default
            // case-sensitive comparer, so only keys that are already upper case can match; a null
            // entityName throws at ToUpper.
            if (!this.CachedData.TryGetValue(entityName.ToUpper(), out entityId) || entityId == -1)
            {
                throw new CEntityManagerException(
                    BaseApplicationException.ENumberError.ERR_ENTITY_DOESNT_EXIST,
                            string.Format("The entity {0} doesn’t exist", entityName));
            }
            return entityId;
        }

        /// <summary>
        /// Loads all object that contains an Entity Name and an EntityId into memory
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, int> LoadTableCache()
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfiguration);

            var cachedData = new Dictionary<string, int>();
            using (DataTable entitiesWithType = dataProvider.RunQuery(this._sqlText, "data").Tables[0])
            {
                foreach (DataRow row in entitiesWithType.Rows)
                {
                    int entityId;
                    if (!int.TryParse(row[this._entityIdColumn].ToString(), out entityId))
                    {
                        // An empty or non-numeric id is stored as -1, so GetEntityId reports that
                        // name as missing.
                        entityId = -1;
                    }
                    // A duplicate name makes Add throw ArgumentException; the load stops,
                    // _cachedData stays null and the next lookup runs the query again.
                    cachedData.Add(row[this._entityNameColumn].ToString(), entityId);
                }
            }
            return cachedData;
        }
    }
}
