/*
 * Holds the state that the other part of RootCache fills and reads: the store, the configuration,
 * the root id and five in-memory indexes. It also holds the column names read from the tree rows
 * and the type ids that decide which index an object joins.
 */
using System.Collections.Generic;
using System;
using Prirenor.Cloud.Catalog.Client.Interfaces;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public partial class RootCache : IRootCache
    {
        #region privates 

        private ICatalogStore store;
        private CatalogClientConfiguration _configuration;
        private Dictionary<Guid, RootCacheObject> tree;
        private Dictionary<Guid, DeploymentCacheObject> deploymentCache;
        private Dictionary<string, Guid> entityCacheByName;
        /// <summary>
        /// A null value is a memoized result meaning the object has no related entity.
        /// </summary>
        private Dictionary<Guid, Guid?> relatedEntityCache;
        private Dictionary<Guid, XPathValidationCacheByParent> xpathValidationCache;
        private Guid root;

        /// <summary>
        /// Column names read from each row of the table that store.GetTreeByRoot returns.
        /// </summary>
        private const string ID_COLUMN = "guidObject";
        private const string PARENTID_COLUMN = "guidObjectParent";
        private const string TYPE_NAME_COLUMN = "objTypeName";
        private const string TYPE_ID_COLUMN = "objType";
        private const string HASH_CODE_COLUMN = "hashCode";
        private const string NAME_COLUMN = "objName";
        private const string IS_SYSTEM = "isSystem";
        private const string IS_IN_PRODUCTION = "isinProduction";
        private const int ATTRIBUTE_TYPE_ID = 487;
        private const int FACT_TYPE_ID = 51;
        private const int SCOPE_ATTRIBUTE_TYPE_ID = 101;
        private const int ENTITY_TYPE_ID = 8;
        private const int VIRTUAL_ENTITY_TYPE_ID = 2008;
        private const int VIRTUAL_ATTRIBUTE_TYPE_ID = 2487;
        private const int VIRTUAL_FACT_TYPE_ID = 2051;
        #endregion
    }
}
