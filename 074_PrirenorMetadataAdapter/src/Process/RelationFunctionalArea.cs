/*
 * Hands out integer ids for functional area position GUIDs, backed by the database and cached in
 * memory. On first use it loads every existing guid-to-id pair; an unknown GUID gets the next id
 * after the highest one stored, and later calls return the same id for it. The cache and counter
 * persist in the singleton until Reset clears them.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RelationFunctionalArea : IRelationFunctionalArea
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        /// <summary>
        /// Null means not yet loaded; GetId loads it on its first call.
        /// </summary>
        private Dictionary<Guid, int> _relationGuidIds;
        /// <summary>
        /// Highest id issued so far; read once from the database, then incremented in memory.
        /// </summary>
        private int? _maxId;
        private const string QueryGuidId = "select guidFunctionalAreaPosition, idFunctionalArea from FunctionalAreaPosition";
        private const string QueryMaxValueId = "select max(idFunctionalArea), 'FunctionalAreaPosition' from FunctionalArea";

        public RelationFunctionalArea(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public int GetId(Guid guid)
        {
            if (_relationGuidIds == null)
            {
                LoadRelationGuidIds();
            }

            if (!_relationGuidIds.ContainsKey(guid))
            {
                // New ids exist only in this cache; nothing in this class writes them to the
                // database.
                _relationGuidIds[guid] = GenerateNextId();
            }

            return _relationGuidIds[guid];
        }

        public void Reset()
        {
            _relationGuidIds = null;
            _maxId = null;
        }

        private void LoadRelationGuidIds()
        {
            _relationGuidIds = new Dictionary<Guid, int>();
            var ds = ExecuteQuery(QueryGuidId);

            foreach (DataRow row in ds.Rows)
            {
                _relationGuidIds.Add(new Guid(row[0].ToString()), Convert.ToInt32(row[1]));
            }
        }

        private int GenerateNextId()
        {
            if (!_maxId.HasValue)
            {
                var ds = ExecuteQuery(QueryMaxValueId);

                foreach (DataRow row in ds.Rows)
                {
                    // An empty FunctionalArea table makes max return NULL, so counting starts at 0
                    // and the first new id is 1; with a max of 41 the next ids are 42, 43 and so
                    // on.
                    _maxId = row.IsNull(0) ? 0 : Convert.ToInt32(row[0]);
                }
            }

            _maxId += 1;
            return _maxId.Value;
        }

        private DataTable ExecuteQuery(string query)
        {
            // Only the first table of the query result is used.
            return _dataProviderFactory.GetDataProvider().RunQuery(query, "data").Tables[0];
        }
    }
}
