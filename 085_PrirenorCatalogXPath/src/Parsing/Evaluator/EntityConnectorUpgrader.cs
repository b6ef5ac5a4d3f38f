/*
 * Answers the same entity questions as the live connector, but from a DataSet snapshot of the
 * entity, attrib, Fact and BASCOPEITEMDEF tables. GetInstance caches one connector per connection
 * string. The first lookup on an instance loads all four tables, and every later lookup runs a
 * DataTable.Select filter against them and takes the first matching row. Attribute, fact and
 * related-entity lookups search the entity together with the ancestors found by following its
 * extend column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Catalog.XPath.Parsing.Evaluator
{
    public class EntityConnectorUpgrader : IEntityConnector
    {
        private readonly CConfiguration _configuration;
        /// <summary>
        /// Filled lazily by RelationalData on first access and not reloaded afterwards, so later
        /// database changes are not seen by this instance.
        /// </summary>
        private DataSet _relationalData;

        private DataSet RelationalData
        {
            get
            {
                if (_relationalData == null)
                {
                    _relationalData = LoadRelationalData();
                }
                return _relationalData;
            }
        }

        /// <summary>
        /// Shared by all callers; two configurations with the same connection string get the same
        /// instance and therefore the same snapshot.
        /// </summary>
        private static Dictionary<string, EntityConnectorUpgrader> _instanceByConnectionString = new Dictionary<string, EntityConnectorUpgrader>();

        private EntityConnectorUpgrader(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public static EntityConnectorUpgrader GetInstance(CConfiguration configuration)
        {
            if(!_instanceByConnectionString.ContainsKey(configuration.ConnectionString))
            {
                _instanceByConnectionString[configuration.ConnectionString] = new EntityConnectorUpgrader(configuration);
            }
            return _instanceByConnectionString[configuration.ConnectionString];
        }

        public Int32 GetEntityId(String name)
        {
            // Value throws InvalidOperationException when no ENTITY row has this name or its idEnt
            // is null, so callers get an exception rather than a default id.
            return RunQueryScalarInRelationalDataInt("ENTITY", "idEnt", "entName = '" + EscapeFilterValue(name) + "'").Value;
        }

        public Guid GetEntityGuid(String name)
        {
            return RunQueryScalarInRelationalDataGuid("ENTITY", "guidEnt", "entName = '" + EscapeFilterValue(name) + "'").Value;
        }

        public Guid? GetAttributeGuidByName(Int32 idEntity, String name)
        {
            if (idEntity > 0)
            {
                var ids = GetEntityIdsByHeritage(idEntity);
                // The ids become a DataColumn IN list: for entity 7 extending 4, the filter is
                // attribName = '...' and idEnt in (7,4), so an attribute declared on an ancestor
                // is also found.
                return RunQueryScalarInRelationalDataGuid("ATTRIB", "guidAttrib", "attribName = '" + EscapeFilterValue(name) + "' and idEnt in (" + string.Join(",", ids) + ")");
            }
            return null;
        }

        public Guid? GetFactGuidByName(Int32 idEntity, String name)
        {
            if (idEntity > 0)
            {
                List<Int32> ids = GetEntityIdsByHeritage(idEntity);
                String inClause = string.Join(",", ids);
                return RunQueryScalarInRelationalDataGuid("FACT", "guidFact", "factName = '" + EscapeFilterValue(name) + "' and idLeftEntity  in (" + inClause + ")");
            }
            return null;
        }

        public Guid? GetScopeAttributeGuidByName(Int32 idScopeDefinition, String name)
        {
            if (idScopeDefinition > 0)
            {
                return RunQueryScalarInRelationalDataGuid("BASCOPEITEMDEF", "guidScopeItemDef", $"sidName = '{EscapeFilterValue(name)}' and idScopeDef = {idScopeDefinition}");
            }
            return null;
        }

        public Int32? GetRelatedEntity(Int32 idEntity, String name)
        {
            if (idEntity > 0)
            {
                List<Int32> ids = GetEntityIdsByHeritage(idEntity);
                // Attributes are tried first; only when no attribute row matches, or its
                // idEntRelated is null, is the fact's idRightEntity looked up.
                Int32? relatedId = RunQueryScalarInRelationalDataInt("ATTRIB", "idEntRelated", "attribName = '" + EscapeFilterValue(name) + "' and idEnt  in (" + string.Join(",", ids) + ")");
                if (!relatedId.HasValue)
                {
                    relatedId = RunQueryScalarInRelationalDataInt("FACT", "idRightEntity", "factName = '" + EscapeFilterValue(name) + "' and idLeftEntity  in (" + string.Join(",", ids) + ")");
                }
                return relatedId;
            }
            return null;
        }

        public Int32? GetRelatedEntityForScopeItemDefinition(Int32 idScopeDefinition, String name)
        {
            if (idScopeDefinition > 0)
            {
                return RunQueryScalarInRelationalDataInt("BASCOPEITEMDEF", "idEnt", $"sidName = '{EscapeFilterValue(name)}' and idScopeDef = {idScopeDefinition}");
            }
            return null;
        }

        public String GetEntitySurrogateKeyName(Int32 idEntity)
        {
            // No positive-id guard: an unknown id simply matches no row and returns null.
            return RunQueryScalarInRelationalDataString("ENTITY", "entSurrogateKey", $"idEnt = {idEntity}");
        }

        private DataSet LoadRelationalData()
        {
            DataSet dataSet = new DataSet();

            // Each query fills a DataTable named after its second argument; the lookup helpers
            // depend on exactly these table and column names.
            using (IDataProvider dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration))
            {
                dataProvider.RunQuery("select guidEnt, idEnt, entName, entSurrogateKey, extend from entity", "ENTITY", true, dataSet);
                dataProvider.RunQuery("select guidAttrib, attribName, idEntRelated, idEnt from attrib", "ATTRIB", true, dataSet);
                dataProvider.RunQuery("select guidFact, factName, idLeftEntity, idRightEntity from Fact", "FACT", true, dataSet);
                dataProvider.RunQuery("select guidScopeItemDef, sidName, idScopeDef, idEnt, idScopeDef from BASCOPEITEMDEF", "BASCOPEITEMDEF", true, dataSet);
            }
            return dataSet;
        }

        /// <summary>
        /// Doubles single quotes for DataColumn expression literals, so O'Brien becomes O''Brien
        /// inside the quoted filter value; null stays null.
        /// </summary>
        private static String EscapeFilterValue(String value)
        {
            return value?.Replace("'", "''");
        }

        private Guid? RunQueryScalarInRelationalDataGuid(string table, string field, string query)
        {
            // Tables[table] must exist in the snapshot. The guid is rebuilt from the column's
            // string form, and a DBNull column gives null just like a missing row.
            var rows = RelationalData.Tables[table].Select(query);
            if (rows.Length > 0)
            {
                var entityId = rows[0][field];
                return entityId == DBNull.Value ? (Guid?)null : new Guid(entityId.ToString());
            }
            return null;
        }

        private Int32? RunQueryScalarInRelationalDataInt(string table, string field, string query)
        {
            var rows = RelationalData.Tables[table].Select(query);
            if (rows.Length > 0)
            {
                var entityId = rows[0][field];
                // Convert.ToInt32 accepts whatever numeric type the provider returned for the
                // column.
                return entityId == DBNull.Value ? (Int32?)null : Convert.ToInt32(entityId);
            }
            return null;
        }

        private String RunQueryScalarInRelationalDataString(string table, string field, string query)
        {
            var rows = RelationalData.Tables[table].Select(query);
            if (rows.Length > 0)
            {
                var entityId = rows[0][field];
                return entityId == DBNull.Value ? (String)null : Convert.ToString(entityId);
            }
            return null;
        }

        /// <summary>
        /// Returns the entity id followed by each ancestor's id, recursing on the extend column.
        /// Recursion stops when extend is null or not greater than 1, so an entity extending 1 does
        /// not add 1: for 7 extending 4 and 4 extending 1, the result is [7, 4].
        /// </summary>
        private List<Int32> GetEntityIdsByHeritage(Int32 idEntity)
        {
            var ids = new List<Int32>();
            ids.Add(idEntity);
            var parentId = RunQueryScalarInRelationalDataInt("ENTITY", "extend", $"idEnt = {idEntity}");
            if (parentId.HasValue && parentId.Value > 1)
            {
                ids.AddRange(GetEntityIdsByHeritage(parentId.Value));
            }
            return ids;
        }
    }
}
