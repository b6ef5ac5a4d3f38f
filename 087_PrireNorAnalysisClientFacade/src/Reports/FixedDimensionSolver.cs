/*
 * Adds the SQL for one fixed dimension to a query template. For a FilterMD it loads the
 * dimension's entity path from metadata, gives each table on that path an alias, builds the join
 * clauses and the WHERE fragment, and appends them after the template's {DIMENSION_JOIN} and
 * {DIMENSION_CONDITION} placeholders. The path solver, the alias map and the join and condition
 * lists are instance fields that GetResultQuery fills in a fixed order, so each step reads what
 * the step before it stored. The placeholders are kept after appending, so later filters in a
 * chain can add to them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class FixedDimensionSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        /// <summary>
        /// Join clauses for the current filter; the list is replaced on every SetJoinPart call.
        /// </summary>
        protected List<string> _joinPart;
        protected List<string> _conditionPart;
        private EntityPathSolver _pathSolver;
        /// <summary>
        /// Maps each table name on the current path to its alias. It is rebuilt for each filter, so
        /// one alias map covers both the join and the condition text.
        /// </summary>
        private Dictionary<string, string> _tableAlias;
        private readonly IMetadataHelper _metadataHelper;
        private const int RandomStringLength = 7;//Length of random strings created for table alias

        public FixedDimensionSolver(IMetadataHelper metadataHelper)
        {
            _metadataHelper = metadataHelper;
        }

        /// <summary>
        /// Needs _pathSolver and _tableAlias to be set first. It starts with the PV table of the
        /// first path step and then adds one LEFT OUTER JOIN for each step, linking the target's
        /// primary key to the source's foreign column through their aliases.
        /// </summary>
        private void SetJoinPart(FilterMD filterMD)
        {
            _joinPart = new List<string>();
            _joinPart.Add(GetPvTableUnion(_pathSolver.Model.GetPath()[0].SourceTable, filterMD.IncludeClosedCases));

            foreach (PathModel attributeModel in _pathSolver.Model.GetPath())
            {
                // A replicated target table is swapped for a subquery that exposes the surrogate
                // key; any other table is used by its name.
                var table = GetTableClause( attributeModel.TargetTable, attributeModel.TargetPrimaryKey);
                _joinPart.Add(string.Format

                   (" LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ",
                       table,
                       _tableAlias[attributeModel.TargetTable],
                       attributeModel.TargetPrimaryKey,
                       _tableAlias[attributeModel.SourceTable],
                       attributeModel.SourceForeignColumn));
            }
        }

        /// <summary>
        /// For replicated tables, returns a derived table that pairs the surrogate key from
        /// TABLE_EK with the table's own columns. Example: table T, primary key Id, surrogate SK
        /// and columns a and b give " (SELECT T_EK.SK, T.a, T.b FROM T INNER JOIN T_EK ON T_EK.Id =
        /// T.Id) ". The alias is added afterwards by SetJoinPart.
        /// </summary>
        private string GetTableClause(string table, string surrogateKey)
        {
            if (_metadataHelper.IsReplicatedTable(table))
            {
                var primaryKey = _metadataHelper.GetParametricEntityPrimaryKeyFromName(table);
                var replicatedColumns = _metadataHelper.GetColumnsFromTableName(table).Select(column => table + "." + column).ToList();
                
                return
                    " (SELECT {TABLE}_EK.{SURROGATEKEYCOLUMN}, {REPTABLECOLUMNS} FROM {TABLE} INNER JOIN {TABLE}_EK ON {TABLE}_EK.{COLUMN} = {TABLE}.{COLUMN}) "
                        .Replace("{TABLE}", table)
                        .Replace("{COLUMN}", primaryKey)
                        .Replace("{SURROGATEKEYCOLUMN}", surrogateKey)
                        .Replace("{REPTABLECOLUMNS}", string.Join(", ", replicatedColumns));
            }

            return table;
        }

        /// <summary>
        /// Drops the first two characters of the name to build the union. For example, "PVSales"
        /// becomes "(Select * from PVSales UNION ALL Select * from PVCLSales)". The alias is still
        /// looked up under the full name, and the join is made to c.idCase, so the template must
        /// define a source aliased c.
        /// </summary>
        private string GetPvTableUnion(string PvTableName, bool includedClosedCases)
        {
            string pvTableUnion = string.Format("(Select * from PV{0}  UNION ALL  Select * from PVCL{0}) ", PvTableName.Substring(2));
            return string.Format(" INNER JOIN {0} {1} on {1}.idCase = c.idCase ", includedClosedCases ? pvTableUnion : PvTableName, _tableAlias[PvTableName]);
        }

        /// <summary>
        /// Fills the placeholders returned by GetIncludeNullClause: {0} is the entity's alias, {1}
        /// is the attribute name, or the last path step's target primary key for non-attribute
        /// models, and {2} is the value list. Needs the alias map to be built first.
        /// </summary>
        public void SetConditionPart(FilterMD filterMD)
        {
            var includeNullClause = GetIncludeNullClause(filterMD);

            if (_pathSolver.Model is AttributeModel)
            {
                if (filterMD.DimensionParam.Values.Count > 0)
                {
                    AttributeModel attModel = (AttributeModel)_pathSolver.Model;
                    includeNullClause = string.Format(includeNullClause, _tableAlias[_pathSolver.Model.GetEntityName()], attModel.AttributeName, GetValues(filterMD.DimensionParam.Values));
                }
                else
                {
                    // With no values the template has no {2}, so only the alias and the column are
                    // passed.
                    includeNullClause = string.Format(includeNullClause, _tableAlias[_pathSolver.Model.GetEntityName()], (_pathSolver.Model as AttributeModel).AttributeName);
                }
            }
            else
            {
                var path = _pathSolver.GetEntityPath().GetPath();
                var Id = path[path.Count - 1].TargetPrimaryKey;
                includeNullClause = string.Format(includeNullClause, _tableAlias[_pathSolver.Model.GetEntityName()], Id, GetValues(filterMD.DimensionParam.Values));
            }

            _conditionPart = new List<string>();
            _conditionPart.Add(includeNullClause);
        }

        /// <summary>
        /// Chooses the WHERE fragment based on the values. With values and no empty-values flag it
        /// gives "IN (...)". With values and the flag it gives "IS NULL OR IN (...)". With no
        /// values it gives "IS NULL" alone.
        /// </summary>
        private string GetIncludeNullClause(FilterMD filterMD)
        {
            if (filterMD.DimensionParam.Values.Count > 0)
            {
                if (!filterMD.DimensionParam.IncludeEmptyValues)
                {
                    return " AND ({0}.{1} IN ({2})) ";
                }

                return " AND (( {0}.{1} IS NULL) OR ({0}.{1} IN ({2})))";
            }

            return " AND ( ({0}.{1} IS NULL) )";
        }

        private void GetPathModel(FilterMD filterMD)
        {
            // new Guid throws a FormatException if the dimension parameter's Guid string is not a
            // valid GUID.
            _pathSolver = new EntityPathSolver(_metadataHelper.GetFixedDimensionPathById(new Guid(filterMD.DimensionParam.Guid)));
        }

        /// <summary>
        /// Each distinct table, whether it appears as a source or a target, gets exactly one alias
        /// of RandomStringLength characters. Tables seen again later on the path keep their first
        /// alias, and null path steps are skipped.
        /// </summary>
        private void SetAliasTableDictionary()
        {
            var path = _pathSolver.GetEntityPath().GetPath();
            _tableAlias = new Dictionary<string, string>();
            for (int i = 0; i < path.Count; i++)
            {
                if (path[i] != null)
                {
                    if (!_tableAlias.ContainsKey(path[i]?.SourceTable))
                    {
                        _tableAlias.Add(path[i]?.SourceTable, RandomAlias(path[i]?.SourceTable, RandomStringLength));
                    }

                    if (!_tableAlias.ContainsKey(path[i]?.TargetTable))
                    {
                        _tableAlias.Add(path[i]?.TargetTable, RandomAlias(path[i]?.TargetTable, RandomStringLength));
                    }
                }
            }
        }

        /// <summary>
        /// The calls must run in this order, because aliases need the path and both the joins and
        /// the condition need the aliases.
        /// </summary>
        private string GetResultQuery(FilterMD filterMD, string template)
        {
            GetPathModel(filterMD);
            SetAliasTableDictionary();
            SetJoinPart(filterMD);
            SetConditionPart(filterMD);
            var conditionPart = string.Join(" ", _conditionPart);
            var joinPart = string.Join(" ", _joinPart);
            // Each placeholder is replaced by itself followed by the new text. The placeholder
            // stays in the query, so the next filter in FilterDimensionManager's loop can append
            // its own joins and conditions after it.
            return template.Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + conditionPart)
                           .Replace("{DIMENSION_JOIN}", "{DIMENSION_JOIN}" + joinPart);
        }

        /// <summary>
        /// Both overrides build the same query, because GetIncludeNullClause already chooses the
        /// null or IN form from the values.
        /// </summary>
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            return GetResultQuery(filterMD, template);
        }

        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            return GetResultQuery(filterMD, template);
        }
    }
}
