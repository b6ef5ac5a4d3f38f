/*
 * Hands out integer ids for guids, keeping each guid's id stable across calls. Two maps are loaded
 * lazily from the database on first use: existing guid-to-id pairs for all table types, and the
 * highest id per table type. An unknown guid gets the next id for its table type, and both maps
 * are updated in memory only. Reset drops both maps, so the next call reloads them from the
 * database.
 */
using System;
using System.CodeDom;
using System.Linq;
using System.Text;
using System.Data;
using System.Runtime.CompilerServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    class RelationGuidId : IRelationGuidId
    {
        private const string UNION_ALL = " union all ";
        /// <summary>
        /// Holds ids already in the database plus every id assigned since the last load. It is null
        /// until first use or after Reset.
        /// </summary>
        private Dictionary<Guid, int> _mapGuidIds;
        /// <summary>
        /// Holds the last id handed out per table type. It starts from the database maximum, raised
        /// to one below the type's minimum.
        /// </summary>
        private Dictionary<TableType, int> _mapTableTypeMaxId;
        private readonly IDataProviderFactory _dataProviderFactory;

        public RelationGuidId(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        #region IRelationGuidId Members

        /// <summary>
        /// Repeated calls with the same guid return the same id. Only the first call for an unseen
        /// guid consumes a new value.
        /// </summary>
        public int GetId(Guid guid, TableType tableType)
        {
            if (!GetMapGuidIds().ContainsKey(guid))
            {
                GetMapGuidIds()[guid] = GenerateNextId(tableType);
            }
            return GetMapGuidIds()[guid];
        }

        /// <summary>
        /// Looks up by guid alone and never assigns an id. It still triggers the initial database
        /// load if no map exists yet.
        /// </summary>
        public int? GetIdIfExists(Guid guid, TableType tableType)
        {
            if (!GetMapGuidIds().ContainsKey(guid))
            {
                return null;
            }
            return GetMapGuidIds()[guid];
        }

        #endregion

        /// <summary>
        /// Clears the cached maps, including ids assigned but only held in memory.
        /// </summary>
        public void Reset()
        {
            _mapGuidIds = null;
            _mapTableTypeMaxId = null;
        }


        private int GenerateNextId(TableType tableType)
        {
            // Throws KeyNotFoundException if the max-id query returned no row for this table type.
            // For example, a stored 41 gives 42, and the next call gives 43.
            int newId = GetMapTableTypeMaxId()[tableType] + 1;
            GetMapTableTypeMaxId()[tableType] = newId;
            return newId;
        }

        private Dictionary<Guid, int> GetMapGuidIds()
        {
            if (_mapGuidIds == null)
            {
                CreateAndLoadMapGuidIds();

            }
            return _mapGuidIds;
        }

        private void CreateAndLoadMapGuidIds()
        {
            _mapGuidIds = new Dictionary<Guid, int>();
            var queryLoad = BuildQueryLoadGuidIds();

            foreach (DataRow row in this.RunQueryAndGetDataTable(queryLoad).Rows)
            {
                // Each row is expected to be guid text then id. If a guid appears twice, the later
                // row's id wins.
                _mapGuidIds[new Guid(row[0].ToString())] = Convert.ToInt32(row[1]);
            }
        }

        private string BuildQueryLoadGuidIds()
        {
            return BuildFullQueryFromTableType(tableTypeQuery => tableTypeQuery.SelectGuidId);
        }

        private Dictionary<TableType, int> GetMapTableTypeMaxId()
        {
            if (_mapTableTypeMaxId == null)
            {
                CreateAndLoadMapTableTypeMaxIds();
            }
            return _mapTableTypeMaxId;
        }

        private void CreateAndLoadMapTableTypeMaxIds()
        {
            _mapTableTypeMaxId = new Dictionary<TableType, int>();
            var queryLoad = BuildQueryLoadMaxIds();
            foreach (DataRow row in this.RunQueryAndGetDataTable(queryLoad).Rows)
            {
                var stringTableType = row[1].ToString();
                TableType tableType = (TableType)Enum.Parse(typeof(TableType), stringTableType);
                // A null maximum, as from an empty table, counts as 0.
                var maxValueId = row.IsNull(0) ? 0 : Convert.ToInt32(row[0]);
                var tableTypeQuery = TableTypeQuery.GetTableTypeQuery(tableType);

                // A maximum below the type's minimum is stored as minimum minus one, so the first
                // generated id equals the minimum. For example, minimum 1000 and maximum 5 store
                // 999, and the next id is 1000.
                _mapTableTypeMaxId[tableType] = maxValueId >= tableTypeQuery.MinimiumValueId ? maxValueId : tableTypeQuery.MinimiumValueId - 1;
            }
        }

        private string BuildQueryLoadMaxIds()
        {
            return BuildFullQueryFromTableType(tableTypeQuery => tableTypeQuery.SelectMaxValueId);
        }

        private DataTable RunQueryAndGetDataTable(string queryLoad)
        {
            return _dataProviderFactory.GetDataProvider().RunQuery(queryLoad, "data").Tables[0];
        }

        private string BuildFullQueryFromTableType(Func<TableTypeQuery, string> selectorQuery)
        {
            var queryLoadByType = new StringBuilder();
            // Joins one select per TableType value with " union all " in enum order, so a single
            // query covers every type.
            foreach (TableType tableTypeValue in Enum.GetValues(typeof(TableType)))
            {
                TableTypeQuery tableTypeQuery = TableTypeQuery.GetTableTypeQuery(tableTypeValue);
                if (queryLoadByType.Length > 0)
                {
                    queryLoadByType.Append(UNION_ALL);
                }

                queryLoadByType.Append(selectorQuery(tableTypeQuery));
            }
            return queryLoadByType.ToString();
        }
    }
}
