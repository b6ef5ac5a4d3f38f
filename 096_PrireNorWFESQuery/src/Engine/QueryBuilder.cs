/*
 * Builds one SQL SELECT statement from a tree of table nodes: the select list, FROM with joins,
 * WHERE and ORDER BY, each gathered by a depth-first walk of the tree. Select expressions are
 * built first because that step stores each column's ColumnAlias, which the ORDER BY step later
 * reads. Parameter search filters are turned into SQL through the search criteria builder, and the
 * SQL parameters they create collect in one shared parameter manager. Those parameters and any
 * extra filter parameters are returned with the query text.
 */
namespace PrireNor.WFES.Query.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PrireNor.EntityManager.Entity;
    using PrireNor.EntityManager.Interfaces.CustomSource;
    using PrireNor.WFES.Query.Facade.Services;
    using PrireNor.WFES.Query.SqlParser;

    using Prirenor.DA;
    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.Entities;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class QueryBuilder : IQueryBuilder
    {
        private readonly IAliasColumnBuilder _columnBuilder;

        private readonly ISearchCriteriaQueryBuilder _searchCriteriaQueryBuilder;

        private readonly ISqlParser _sqlParser;

        public QueryBuilder(ISearchCriteriaQueryBuilder searchCriteriaQueryBuilder, IAliasColumnBuilder columnBuilder, ISqlParser sqlParser)
        {
            _searchCriteriaQueryBuilder = searchCriteriaQueryBuilder;
            _columnBuilder = columnBuilder;
            _sqlParser = sqlParser;
        }

        /// <summary>
        /// Creates a new ParameterManager for each call, so the returned parameters come only from
        /// this query.
        /// </summary>
        public QueryBuilderServiceResult BuildQuery(IDatabaseConstants dbProperties, QueryMetadata metadata, List<QueryMDParameter> parameters, QueryFilterReturn filter, EntityQueryParameters queryParameters)
        {
            return this.BuildQuery(dbProperties, metadata, parameters, filter, queryParameters, new ParameterManager());
        }

        public QueryBuilderServiceResult BuildQuery(IDatabaseConstants dbProperties, QueryMetadata metadata, List<QueryMDParameter> parameters, QueryFilterReturn filter, EntityQueryParameters queryParameters, IParameterManager parameterManager)
        {
            var queryStatement = new System.Text.StringBuilder();

            var queryParams = new List<SearchQueryParam>();

            var tableNode = metadata.TreeNode;
            var table = tableNode.Table;
            // Starts from SelectQueryFromEK. For CaseInfo tables it is replaced by the value of
            // the static CaseInfoQuery field with that name; GetField returns null for an unknown
            // name, so GetValue then throws.
            var tableName = table.SelectQueryFromEK;

            // Must run before GetOrderByStatements, because building select expressions assigns
            // the ColumnAlias values that ORDER BY quotes.
            var selectColumns = this.GetSelectStatements(dbProperties, tableNode);

            queryStatement.Append("SELECT ");

            queryStatement.Append(string.Join(", ", selectColumns));

            // Joins are built here but appended only after the FROM table and its alias.
            var joinClauses = this.GetFromStatement(tableNode);

            if (table.Type == EntityType.CaseInfo)
            {
                tableName = typeof(CaseInfoQuery).GetField(table.SelectQueryFromEK).GetValue(null).ToString();
            }

            queryStatement.AppendFormat(" FROM {0} {1} ", tableName, table.Alias);


            queryStatement.Append(string.Join(" ", joinClauses));

            // Parameter filters come first, then each table's own filter. Building them fills
            // parameterManager with the SQL parameters they use.
            var allParamFilters = this.GetWhereStatement(dbProperties, parameterManager, tableNode, ref parameters, queryParameters.TranslateDiacriticsOnQuery);


            // Must follow GetWhereStatement, because the manager's parameters exist only once the
            // filters are built. The extra filter's parameters follow them in the list.
            queryParams.AddRange(parameterManager.Parameters);

            // The extra filter is wrapped in parentheses so its OR terms stay grouped under the
            // AND that joins all filters. An empty or whitespace-only filter is skipped together
            // with its parameters.
            if (filter != null && !string.IsNullOrWhiteSpace(filter.Filter))
            {
                allParamFilters.Add("(" + filter.Filter + ")");
                if (filter.Parameters != null)
                {
                    queryParams.AddRange(filter.Parameters);
                }
            }


            // WHERE is written only when at least one filter exists; for example, pieces "(a)" and
            // "(b)" give " WHERE (a) AND (b)".
            if (allParamFilters.Count > 0)
            {
                queryStatement.Append(" WHERE ");
                queryStatement.Append(string.Join(" AND ", allParamFilters));
            }

            var orderBys = this.GetOrderByStatements(dbProperties, tableNode);
            if (orderBys.Count > 0)
            {
                queryStatement.Append(" ORDER BY ");
                queryStatement.Append(string.Join(", ", orderBys));
            }

            return new QueryBuilderServiceResult { Query = queryStatement.ToString(), Parameters = queryParams };
        }

        private List<string> GetOrderByStatements(IDatabaseConstants dbProperties, TableNode rootNode)
        {
            // Columns from the whole tree are sorted by SortOrder ascending. LINQ OrderBy is
            // stable, so columns with equal SortOrder keep their tree-walk order.
            return this.GetOrderByStatementsByNode(dbProperties, rootNode).OrderBy(col => col.SortOrder).
                Select(col => col.QueryColumn).ToList();
        }

        /// <summary>
        /// Collects the node's own sorted columns, then recurses into each child node in relation
        /// order.
        /// </summary>
        private List<OrderByColumn> GetOrderByStatementsByNode(IDatabaseConstants dbProperties, TableNode curNode)
        {
            var statements = new List<OrderByColumn>();

            if (curNode.Table.Columns != null)
            {
                foreach (var column in curNode.Table.Columns)
                {
                    var sortInfo = column.Sorted;

                    // Only columns with a positive SortOrder are sorted; zero or negative values
                    // leave the column out of ORDER BY.
                    if (sortInfo != null && sortInfo.SortOrder > 0)
                    {
                        var sortOrder = sortInfo.SortAscending ? "ASC" : "DESC";

                        statements.Add(new OrderByColumn
                        {
                            QueryColumn = string.Format("{0} {1}", dbProperties.QuoteDBObject(column.ColumnAlias), sortOrder),
                            SortOrder = sortInfo.SortOrder
                        });
                    }
                }
            }

            if (curNode.Relations != null)
            {
                foreach (var relation in curNode.Relations)
                {
                    statements.AddRange(this.GetOrderByStatementsByNode(dbProperties, relation.ChildNode));
                }
            }

            return statements;
        }

        private struct OrderByColumn
        {
            public string QueryColumn;

            public int SortOrder;
        }

        private List<string> GetSelectStatements(IDatabaseConstants dbProperties, TableNode rootNode)
        {
            // Columns appear in ascending OutputOrder, so a column with OutputOrder 2 is selected
            // before one with 5.
            return this.GetSelectStatementsByNode(dbProperties, rootNode).OrderBy(col => col.OutputOrder).
                Select(col => col.Expression).ToList();
        }

        /// <summary>
        /// One alias set is passed to every node in the tree, so the column builder sees the
        /// aliases already handed out for all tables, not only the current one.
        /// </summary>
        private List<SelectExpression> GetSelectStatementsByNode(IDatabaseConstants dbProperties, TableNode curNode)
        {
            var aliasList = new HashSet<string>();
            return this.GetSelectStatementsByNode(dbProperties, curNode, aliasList);
        }

        private List<SelectExpression> GetSelectStatementsByNode(IDatabaseConstants dbProperties, TableNode curNode, HashSet<string> aliasList)
        {
            var result = new List<SelectExpression>();

            if (curNode.Table.Columns != null)
            {
                foreach (var column in curNode.Table.Columns)
                {
                    var aliasColumnRet = this._columnBuilder.BuildColumn(column.ColumnType, dbProperties, curNode.Table.Alias, column.ColumnName, column.ColumnName, aliasList);

                    // Stores the alias on the column, where GetOrderByStatementsByNode reads it
                    // later.
                    column.ColumnAlias = aliasColumnRet.ColumnAlias;

                    // Keeps OutputOrder with the expression so GetSelectStatements can sort
                    // columns from all tables together.
                    result.Add(new SelectExpression() { OutputOrder = column.OutputOrder, Expression = aliasColumnRet.SelectExpression });
                }
            }

            if (curNode.Relations != null)
            {
                foreach (var relation in curNode.Relations)
                {
                    result.AddRange(this.GetSelectStatementsByNode(dbProperties, relation.ChildNode, aliasList));
                }
            }

            return result;
        }

        /// <summary>
        /// Pre-order walk: each relation's join is followed by its child's joins, so a table is
        /// always joined after the table it links to. For example, root to A to B gives JOIN A,
        /// then JOIN B.
        /// </summary>
        private List<string> GetFromStatement(TableNode curNode)
        {
            var clauses = new List<string>();
            if (curNode.Relations != null)
            {
                foreach (var relation in curNode.Relations)
                {
                    clauses.Add(this.BuildJoinClause(relation.Relation, relation.IsFromFkToPk, relation.IsInnerJoin));
                    clauses.AddRange(this.GetFromStatement(relation.ChildNode));
                }
            }
            return clauses;
        }

        /// <summary>
        /// Applies the same CaseInfo field lookup as BuildQuery to both sides of the relation.
        /// </summary>
        private string BuildJoinClause(TableRelation relation, bool isFromFkToPk, bool isInnerJoin)
        {
            string fkTable = relation.FKTable.SelectQueryFromEK;
            string pkTable = relation.PKTable.SelectQueryFromEK;

            if (relation.FKTable.Type == EntityType.CaseInfo)
            {
                fkTable = typeof(CaseInfoQuery).GetField(fkTable).GetValue(null).ToString();
            }

            if (relation.PKTable.Type == EntityType.CaseInfo)
            {
                pkTable = typeof(CaseInfoQuery).GetField(pkTable).GetValue(null).ToString();
            }

            // When true, the PK table is the one joined and the FK side is treated as already in
            // the query; otherwise the FK table is joined, with the tables, aliases and column
            // arrays swapped.
            if (isFromFkToPk)
            {
                return this.BuildJoinClause(fkTable, relation.FKTable.Alias, pkTable,
                    relation.PKTable.Alias, relation.FKColumns, relation.PKColumns,
                    isInnerJoin);
            }

            return this.BuildJoinClause(pkTable, relation.PKTable.Alias, fkTable, relation.FKTable.Alias,
                relation.PKColumns, relation.FKColumns, isInnerJoin);
        }

        /// <summary>
        /// The third argument is always the table being joined, whatever the parameter names say.
        /// Columns are paired by index, so pkColumns needs at least as many entries as fkColumns or
        /// indexing throws. For example, fkColumns {A,B}, pkColumns {X,Y}, aliases f and p, inner
        /// join false give "LEFT OUTER JOIN pkTable p ON f.A = p.X AND f.B = p.Y ".
        /// </summary>
        protected string BuildJoinClause(string fkTable, string fkAlias, string pkTable, string pkAlias, string[] fkColumns, string[] pkColumns, bool isInnerJoin)
        {
            var columnMatchs = new List<string>(fkColumns.Length);
            for (int i = 0; i < fkColumns.Length; i++)
            {
                columnMatchs.Add(string.Format("{0}.{1} = {2}.{3}", fkAlias, fkColumns[i], pkAlias, pkColumns[i]));
            }

            return string.Format("{0} JOIN {1} {2} ON {3} ", isInnerJoin ? "INNER" : "LEFT OUTER", pkTable, pkAlias, string.Join(" AND ", columnMatchs));
        }

        private List<string> GetWhereStatement(IDatabaseConstants dbProperties, IParameterManager paramManager, TableNode curNode, ref List<QueryMDParameter> parameters, bool excludeDiacritics)
        {
            var statements = this.GetParameterFilters(dbProperties, paramManager, ref parameters, excludeDiacritics);
            statements.AddRange(this.GetExternalTableFilters(dbProperties, curNode));
            return statements;
        }

        /// <summary>
        /// Gives one filter string per parameter that has a SearchFilter. A null parameter list
        /// gives none. Every call shares paramManager, so the SQL parameters from all filters
        /// accumulate in it.
        /// </summary>
        private List<string> GetParameterFilters(IDatabaseConstants dbProperties, IParameterManager paramManager, ref List<QueryMDParameter> parameters, bool excludeDiacritics)
        {
            var paramFilters = new List<string>();

            if (parameters != null)
            {
                foreach (QueryMDParameter parameter in parameters)
                {
                    if (parameter.SearchFilter != null)
                    {
                        var searchResult = this._searchCriteriaQueryBuilder.BuildExpression(dbProperties, paramManager, parameter.SearchFilter, excludeDiacritics);
                        paramFilters.Add(searchResult.Filter);
                    }
                }
            }

            return paramFilters;
        }

        /// <summary>
        /// Collects the root's filter first, then the filters of child nodes in depth-first order.
        /// </summary>
        private List<string> GetExternalTableFilters(IDatabaseConstants dbProperties, TableNode curNode)
        {
            var statements = new List<string>();

            if (!string.IsNullOrWhiteSpace(curNode.Table.Filter))
            {
                // The table's filter is rewritten with a map from its table name to its alias (the
                // name the FROM clause gives it) and, like an external filter, added in parentheses
                // so its own OR terms cannot escape the AND joining all filters.
                var convertedFilter = this._sqlParser.TransformWhereExpression(curNode.Table.Filter, new Dictionary<string, string>
                                                                                                {
                                                                                                    {
                                                                                                        curNode.Table.TableName,
                                                                                                        curNode.Table.Alias
                                                                                                    },
                                                                                                });
                // The parentheses keep the filter's own OR terms from mixing with the AND that
                // joins all filters.
                statements.Add("(" + convertedFilter + ")");
            }

            if (curNode.Relations != null)
            {
                foreach (var relation in curNode.Relations)
                {
                    statements.AddRange(this.GetExternalTableFilters(dbProperties, relation.ChildNode));
                }
            }

            return statements;
        }

        private struct SelectExpression
        {
            public string Expression;

            public int OutputOrder;
        }
    }
}
