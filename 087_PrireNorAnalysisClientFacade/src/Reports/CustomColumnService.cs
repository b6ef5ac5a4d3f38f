/*
 * Builds CustomColumn descriptors from customized column results and produces the SQL a report
 * query needs for them: a select expression in ColumnName and join clauses from GetSqlJoinList. A
 * result with an Attribute becomes an Attribute column whose xpath IXpathParser turns into an
 * analysis path. One with only an InternalColumn becomes an Internal column served by
 * IInternalColumnFactory, and anything else is a Vocabulary column. Select expressions qualify the
 * source attribute with an alias from TableAliasHelper, built from the column index and a path
 * level.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Workportal.CustomColumns;
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    class CustomColumnService : ICustomColumnService
    {
        private readonly ICustomizedColumnsSqlGenerator _customizedColumnsSqlGenerator;
        private readonly IInternalColumnFactory _internalColumnFactory;
        private readonly IXpathParser _xpathParser;
        /// <summary>
        /// Aliases follow the table_prefix_level pattern that PathPartGenerator also builds with
        /// this helper.
        /// </summary>
        private readonly TableAliasHelper _tableAliasHelper;

        public CustomColumnService(ICustomizedColumnsSqlGenerator customizedColumnsSqlGenerator, IInternalColumnFactory internalColumnFactory, IXpathParser xpathParser)
        {
            _customizedColumnsSqlGenerator = customizedColumnsSqlGenerator;
            _internalColumnFactory = internalColumnFactory;
            _xpathParser = xpathParser;
            _tableAliasHelper = new TableAliasHelper();
        }

        /// <summary>
        /// Order is index minus 1000, so index 1003 gives Order 3. Without an Attribute the path is
        /// empty and the context entity is Guid.Empty; IdInternalColumn starts at -1 and is
        /// replaced only for Internal columns.
        /// </summary>
        public CustomColumn SetRowValues(int idWorkflow, CustomizedColumnResult customizedColumnResult, int index, int idWfClass, int addition = 0)
        {
            var resultTableRow = new CustomColumn(idWorkflow, index, idWfClass)
            {
                Order = index - 1000,
                ColumnPath = Prirenor.UtilCommon.UtilCommons.IsNull(customizedColumnResult.Attribute) ? string.Empty : customizedColumnResult.Attribute.Xpath,
                DisplayName = customizedColumnResult.DisplayName,
                IdInternalColumn = -1,
                ColumnType = GetColumnType(customizedColumnResult),
                ContextEntity = Prirenor.UtilCommon.UtilCommons.IsNull(customizedColumnResult.Attribute) ? Guid.Empty : customizedColumnResult.Attribute.ContextEntity,
            };

            if (resultTableRow.ColumnType == ECustomColumnType.Internal)
            {
                // InternalColumn is read only after GetColumnType chose Internal, which requires
                // it to be non-null.
                resultTableRow.IdInternalColumn = (int)customizedColumnResult.InternalColumn.Value;
                resultTableRow.InternalColumnName = _internalColumnFactory.GetInstance((EInternalColumns)resultTableRow.IdInternalColumn).GetPart();
            }

            // Only path-based columns get ValidColumn and AnalysisPath from the parser; Internal
            // columns keep what the CustomColumn constructor set.
            if (resultTableRow.ColumnType == ECustomColumnType.Attribute || resultTableRow.ColumnType == ECustomColumnType.Vocabulary)
            {
                var pathConverter = _xpathParser.ConvertXPathToAnalysisPath(true, resultTableRow.ColumnPath, idWorkflow, idWfClass);
                resultTableRow.ValidColumn = pathConverter.IsValidXpath;
                resultTableRow.AnalysisPath = pathConverter.AnalysisPath;
            }

            // Must run last, since the name depends on ColumnType, ValidColumn, AnalysisPath and
            // InternalColumnName set above.
            setColumnName(resultTableRow, addition);

            return resultTableRow;
        }

        public void setColumnName(CustomColumn customColumn, int addition)
        {
            if (customColumn.AnalysisPath != null)
            {
                string[] valuesToComprobate = customColumn.AnalysisPath.Split('.');
                // The second-to-last dot segment is the table holding the final column; only when
                // it is WFUSER does the caller's addition choose the alias level.
                if (valuesToComprobate.Length > 1 && valuesToComprobate[valuesToComprobate.Length - 2].Equals("WFUSER"))
                {
                    customColumn.ColumnName = ColumnNameValue(customColumn, addition);
                }
                else
                {
                    customColumn.ColumnName = ColumnNameValue(customColumn, 0);
                }
            }
            else
            {
                customColumn.ColumnName = ColumnNameValue(customColumn, 0);
            }
        }

        public List<string> GetSqlJoinList(CustomColumn customColumn, CasesType casesType, EInstanceType instanceType, Dictionary<String, String> usedAlias)
        {
            // Invalid columns yield null instead of a join list, so callers must check for null.
            if (!customColumn.ValidColumn)
            {
                usedAlias = null;
                return null;
            }

            // The first entry is the TASK join for workitem instances or an empty string
            // otherwise, followed by the joins for the column type.
            var joins = new List<string> { WorkitemClause(instanceType) };
            joins.AddRange(ColumnTypeJoins(customColumn, casesType, usedAlias));
            return joins;
        }

        private string WorkitemClause(EInstanceType instanceType)
        {
            // Joins TASK as alias t, which TaskPart's select expression refers to.
            return instanceType == EInstanceType.Workitem
                ? " inner join TASK t on wi.idTask = t.idTask "
                : string.Empty;
        }

        private IEnumerable<string> ColumnTypeJoins(CustomColumn customColumn, CasesType casesType, Dictionary<String, String> usedAlias)
        {
            List<string> listaJoins = new List<string>();
            if (customColumn.ColumnType == ECustomColumnType.Attribute || customColumn.ColumnType == ECustomColumnType.Vocabulary)
            {
                // The workflow id is passed as invariant-culture text, together with the shared
                // usedAlias dictionary.
                listaJoins.AddRange(_customizedColumnsSqlGenerator.GetSqlJoinList(customColumn.AnalysisPath, casesType, customColumn.IdWorkflow.ToString(CultureInfo.InvariantCulture), usedAlias));
            }
            else
            {
                // Internal columns contribute the single join fragment of their factory part,
                // which can be an empty string.
                listaJoins.AddRange(InternalColumnJoin(customColumn));
            }
            return listaJoins;
        }

        private IEnumerable<string> InternalColumnJoin(CustomColumn customColumn)
        {
            List<string> listaJoins = new List<string>();

            var internalColumn = (EInternalColumns)customColumn.IdInternalColumn;
            IInternalColumnPathElement internalColumnJoin = _internalColumnFactory.GetInstance(internalColumn);

            listaJoins.Add(internalColumnJoin.GetJoinPart());

            return listaJoins;
        }

        /// <summary>
        /// Attribute takes precedence over InternalColumn when both are set; with neither, the
        /// column counts as Vocabulary.
        /// </summary>
        private ECustomColumnType GetColumnType(CustomizedColumnResult customizedColumnResult)
        {
            ECustomColumnType columnType = ECustomColumnType.Vocabulary;

            if (!Prirenor.UtilCommon.UtilCommons.IsNull(customizedColumnResult.Attribute))
            {
                columnType = ECustomColumnType.Attribute;
            }
            else if (!Prirenor.UtilCommon.UtilCommons.IsNull(customizedColumnResult.InternalColumn))
            {
                columnType = ECustomColumnType.Internal;
            }

            return columnType;
        }

        private string ColumnNameValue(CustomColumn column, int addition = 0)
        {
            // Invalid columns get a null ColumnName.
            if (!column.ValidColumn)
            {
                return null;
            }

            if (column.ColumnType == ECustomColumnType.Attribute || column.ColumnType == ECustomColumnType.Vocabulary)
            {
                return GetPathColumnForSelect(column.Index, column.AnalysisPath, addition);
            }

            return column.InternalColumnName;
        }

        /// <summary>
        /// The alias level is the number of path items when addition is 0, otherwise addition + 1;
        /// index 1005, addition 2 and source table T give T_1005_3, possibly shortened by
        /// TableAliasHelper.
        /// </summary>
        private string GetPathColumnForSelect(int index, string analysisPath, int addition = 0)
        {
            var parsedPath = DimensionPathUtil.ParseDimensionPath(analysisPath);
            int pathLevel = addition == 0 ? parsedPath.PathList.Count : addition+1;

            var sourceEntityTable = parsedPath.SourceEntityTable;
            var sourceTableAlias = _tableAliasHelper.GetTableAliasInPath(sourceEntityTable, pathLevel, index.ToString(CultureInfo.InvariantCulture));

            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", sourceTableAlias, parsedPath.SourceAttributeName);
        }
    }
}
