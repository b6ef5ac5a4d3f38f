/*
 * Builds a user-dimension filter for a query template. It loads the dimension's entity path by id,
 * gives each table on the path a random alias, joins from the case's PV table along the path, and
 * adds a condition on the last entity's attribute or key. GetResultQuery runs these steps in a
 * fixed order because each reads fields the previous one writes: the alias dictionary feeds the
 * joins, and the joins may replace aliases that the condition then uses. Both overrides share this
 * path; empty values are handled only in the condition template.
 */
using Prirenor.Injection.Attributes;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class UserDimensionSolver : DimensionFilterBase, IDimensionFilterSolver
    {
        EntityPathSolver _pathSolver;
        /// <summary>
        /// Maps each table name to the alias used by its most recent join.
        /// </summary>
        Dictionary<string, string> _tableAlias;
        /// <summary>
        /// Both fragment lists are rebuilt on every GetResultQuery call and joined with spaces.
        /// </summary>
        protected List<string> _joinPart;
        protected List<string> _conditionPart;

        private readonly IMetadataHelper _metadataHelper;

        private const int RandomStringLength = 7;

        public UserDimensionSolver(IMetadataHelper metadataHelper)
        {
            _metadataHelper = metadataHelper;
        }

        private void SetJoinPart(FilterMD filterMD)
        {
            // Inicializa la lista de joins
            _joinPart = new List<string>();
            // The first join links the path's first source table, or its PV/PVCL union, to the
            // case alias c by idCase.
            _joinPart.Add(GetPvTableUnion(_pathSolver.Model.GetPath()[0].SourceTable, filterMD.IncludeClosedCases));

            // Recorre el camino del modelo de entidad para crear la parte del Join de la consulta
            foreach (PathModel pathModel in _pathSolver.Model.GetPath())
            {
                string tableClause = GetTableClause(pathModel.TargetTable, pathModel.TargetPrimaryKey);

                // A join string that already contains the target's alias means that table was
                // joined earlier on the path, so the target gets a fresh random alias instead.
                var hasKey = _joinPart
                    .Where(x => x.Contains(_tableAlias[pathModel.TargetTable]))
                    .FirstOrDefault();

                if(hasKey == null)
                    _joinPart.Add(string.Format(@" LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ",
                        tableClause,
                        _tableAlias[pathModel.TargetTable],
                        pathModel.TargetPrimaryKey,
                        _tableAlias[pathModel.SourceTable],
                        pathModel.SourceForeignColumn
                    ));
                else
                {
                    string alias = RandomAlias(_tableAlias[pathModel.TargetTable]);
                    _joinPart.Add(string.Format(@" LEFT OUTER JOIN {0} {1} ON {1}.{2} = {3}.{4} ",
                        tableClause,
                        alias,
                        pathModel.TargetPrimaryKey,
                        _tableAlias[pathModel.SourceTable],
                        pathModel.SourceForeignColumn
                    ));
                    // Storing the new alias makes later steps from this table, and the condition,
                    // refer to the newest join.
                    _tableAlias[pathModel.TargetTable] = alias;
                }
            }
        }

        private string GetTableClause(string table, string surrogateKey)
        {
            // Replicated tables are read through a subquery that joins the table to its _EK table
            // on the primary key and adds the surrogate key column the join uses; table T with key
            // idT and surrogate skT gives (SELECT T_EK.skT, T.a, T.b FROM T INNER JOIN T_EK ON
            // T_EK.idT = T.idT).
            if (_metadataHelper.IsReplicatedTable(table))
            {
                string primaryKey = _metadataHelper.GetParametricEntityPrimaryKeyFromName(table);
                List<string> columns = _metadataHelper
                    .GetColumnsFromTableName(table)
                    .Select(column => table + "." + column)
                    .ToList();

                return " (SELECT {TABLE}_EK.{SURROGATEKEYCOLUMN}, {REPTABLECOLUMNS} FROM {TABLE} INNER JOIN {TABLE}_EK ON {TABLE}_EK.{COLUMN} = {TABLE}.{COLUMN}) "
                           .Replace("{TABLE}", table)
                           .Replace("{COLUMN}", primaryKey)
                           .Replace("{SURROGATEKEYCOLUMN}", surrogateKey)
                           .Replace("{REPTABLECOLUMNS}", string.Join(", ", columns));
            }
            else
            {
                return table;
            }
        }

        private string GetPvTableUnion(string PvTableName, bool includedClosedCases)
        {
            // Substring(2) drops the first two characters of the name, so "PVORDER" with closed
            // cases included becomes "(Select * from PVORDER UNION ALL Select * from PVCLORDER)".
            var pvTable = string.Format("(Select * from PV{0}  UNION ALL  Select * from PVCL{0}) ", PvTableName.Substring(2));
            var pvDefault = PvTableName;
            var tableAlias = _tableAlias[PvTableName];

            return string.Format(" INNER JOIN {0} {1} on {1}.idCase = c.idCase ", includedClosedCases ? pvTable : pvDefault, tableAlias);
        }

        public void SetConditionPart(FilterMD filterMD)
        {
            string template = GetIncludeNullClause(filterMD);

            // Attribute models test the attribute column on the entity's alias; other models test
            // the primary key of the last path step's target.
            if (_pathSolver.Model is AttributeModel)
            {
                string tableAlias = _tableAlias[_pathSolver.Model.GetEntityName()];

                if (filterMD.DimensionParam.Values.Count > 0)
                {
                    template = string.Format(template,
                        tableAlias,
                        (_pathSolver.Model as AttributeModel).AttributeName,
                        GetValues(filterMD.DimensionParam.Values));
                }
                else
                {
                    // Without values the template has only {0} and {1}, so no id list is passed.
                    template = string.Format(template,
                       tableAlias,
                       (_pathSolver.Model as AttributeModel).AttributeName);
                }
            }
            else
            {
                var path = _pathSolver.GetEntityPath().GetPath();
                string targetPrimaryKey = path[path.Count - 1].TargetPrimaryKey;
                // Without values the IS NULL template has no {2}, so the id list is ignored.
                template = string.Format(
                    template,
                    _tableAlias[_pathSolver.Model.GetEntityName()],
                    targetPrimaryKey,
                    GetValues(filterMD.DimensionParam.Values));
            }

            _conditionPart = new List<string>();
            _conditionPart.Add(template);
        }

        private string GetIncludeNullClause(FilterMD filterMD)
        {
            // With values, IncludeEmptyValues chooses between IN alone and IS NULL OR IN; ids 4
            // and 9 give "IN (4, 9)". Without values only IS NULL is tested, whatever the flag
            // says.
            if (filterMD.DimensionParam.Values.Count > 0)
            {
                if (!filterMD.DimensionParam.IncludeEmptyValues)
                    return " AND ({0}.{1} IN ({2})) ";
                else
                    return " AND ( ({0}.{1} IS NULL) OR ({0}.{1} IN ({2})) )";
            }
            else
                return " AND ( ({0}.{1} IS NULL) )";
        }

        private void GetPathModel(FilterMD filterMD)
        {
            _pathSolver = new EntityPathSolver(_metadataHelper.GetUserDimensionPathById(filterMD.DimensionParam.Id));
        }

        private void SetAliasTableDictionary()
        {
            List<PathModel> path = _pathSolver.GetEntityPath().GetPath();
            _tableAlias = new Dictionary<string, string>();

            // Each distinct table gets one alias the first time it appears, as either source or
            // target.
            for (int index = 0; index < path.Count; index++)
            {
                if (!_tableAlias.ContainsKey(path[index].SourceTable))
                    _tableAlias.Add(path[index].SourceTable, RandomAlias(path[index].SourceTable));

                if (!_tableAlias.ContainsKey(path[index].TargetTable))
                    _tableAlias.Add(path[index].TargetTable, RandomAlias(path[index].TargetTable));
            }
        }

        /// <summary>
        /// The alias is "ali_", then 7 hex characters from a new Guid, then "_" and the name cut to
        /// 18 characters, so it is at most 30 characters long.
        /// </summary>
        private string RandomAlias(string nameTable)
        {
            System.Guid miGuid = System.Guid.NewGuid();
            string random = miGuid.ToString().Replace("-", "").Substring(0, UserDimensionSolver.RandomStringLength);
            nameTable = nameTable.Length > 18 ? nameTable.Substring(0, 18) : nameTable;

            return "ali_" + random + "_" + nameTable;
        }

        private string GetResultQuery(FilterMD filterMD, string template)
        {
            GetPathModel(filterMD);

            SetAliasTableDictionary();

            SetJoinPart(filterMD);

            SetConditionPart(filterMD);

            var finalCondition = string.Join(" ", _conditionPart);
            var finalJoin = string.Join(" ", _joinPart);

            // Both placeholders stay in front of the added text, so further filters can append
            // after them.
            return template
                        .Replace("{DIMENSION_CONDITION}", "{DIMENSION_CONDITION}" + finalCondition)
                        .Replace("{DIMENSION_JOIN}", "{DIMENSION_JOIN}" + finalJoin);
        }

        /// <summary>
        /// Overridden method to build filter with values
        /// </summary>
        /// <param name="filterMD"></param>
        protected override string GetFilterWithValues(FilterMD filterMD, string template)
        {
            return GetResultQuery(filterMD, template);
        }

        /// <summary>
        /// Overridden method to build filter with null values
        /// </summary>
        /// <param name="filterMD"></param>
        protected override string GetFilterWithNullValues(FilterMD filterMD, string template)
        {
            return GetResultQuery(filterMD, template);
        }
    }
}
