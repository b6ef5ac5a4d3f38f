using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.PersistenceServices.Properties;
using Prirenor.MD.PersistenceServices.Util;
using DataTable = System.Data.DataTable;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    public class QueryBuilder : IQueryBuilder
    {
        #region constants

        // Constans for catalog objects table name
        internal const string CATALOG_TABLENAME = "BABIZAGICATALOG";
        // Constans for catalog view name
        internal const string CATALOG_VIEW = "VWBA_CATALOG_BABIZAGICATALOG";
        //Constans for tagsvalues table. This constant cannot be changed due to it is used for query recovering (sql script and query store)
        internal const string TAGVALUES_TABLENAME = "BATAGVALUE";
        //Constans for view tags names. This constant cannot be changed because query recovery (e.g. SQL script)
        public const string VIEWTAGVALUES_TABLENAME = "vwBA_Catalog_BATAGVALUE";
        //Constans for tagsreferences table
        internal const string REFERENCES_TABLENAME = "BACATALOGREFERENCE";


        // Constans strings for load related objects query (object, object references, object tags)
        public const string IdsMark = "#IDS#";
        public const string TABLENAME = "#TABLENAME#";
        public const string TABLEREFERENCES = "#TABLEREFERENCES#";
        public const string TABLETAGS = "#TABLETAGS#";

        /// <summary>
        /// Chunk size for the IN lists built by BuildGuidObjectQuery. Each SELECT holds at most
        /// this many literal ids, and the SELECTs are joined with UNION.
        /// </summary>
        public const int NUMBEROFRECORDS = 500;

        #endregion constants

        #region internal members

        private IQueryUtil _queryUtil;
        private IExpressionParser _expressionParser;
        private IEnvironmentServices _environmentServices;
        //Name view of tag
        internal Lazy<string> _tagsViewName;

        #endregion internal members

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryBuilder"/> class.
        /// </summary>
        /// <param name="queryUtil">The query util.</param>
        /// <param name="expressionParser">The expression parser.</param>
        /// <param name="environmentServices">EnviromentService</param>
        public QueryBuilder(IQueryUtil queryUtil, IExpressionParser expressionParser, IEnvironmentServices environmentServices)
        {
            _queryUtil = queryUtil;
            _expressionParser = expressionParser;
            _environmentServices = environmentServices;
            // Deferred so the view name is only resolved when first read.
            _tagsViewName = new Lazy<string>(GetTagsView);
        }

        #region Catalog Table name properties

        /// <summary>
        /// Gets the catalog table name.
        /// </summary>
        /// <value>The catalog table name.</value>
        public virtual string CatalogTableName
        {
            get { return CATALOG_TABLENAME; }
        }
        /// <summary>
        /// Gets the catalog table view name.
        /// </summary>
        /// <value>The catalog table view name.</value>
        public virtual string CatalogView
        {
            get { return CATALOG_VIEW; }
        }

        /// <summary>
        /// Gets the references table name.
        /// </summary>
        /// <value>The references table name.</value>
        public virtual string ReferencesTableName
        {
            get { return REFERENCES_TABLENAME; }
        }
        /// <summary>
        /// Gets the tag values table name.
        /// </summary>
        /// <value>The tag values table name.</value>
        public virtual string TagValuesTableName
        {
            get { return TAGVALUES_TABLENAME; }
        }

        #endregion Catalog Table name properties



        /// <summary>
        /// Constructs a statement to retrieve tags with the correct name for a select object.
        /// </summary>
        public string BuildLoadTagsQuery(Select select, IDataProvider dataProvider, IFileRepository repository)
        {
            // Tag rows are joined to their owning object, so the object filters added below select
            // which objects' tags come back.
            StringBuilder sbSelect = new StringBuilder(string.Format("SELECT {0}.* FROM {1} INNER JOIN {0} ON {1}.guidObject = {0}.taggedObject ", TagValuesTableName, CatalogTableName));
            sbSelect.Append(" WHERE ");
            int currentNumParams = 0;

            const string ALL_OBJECTS_RESULT_COLUMNS = null; // all object columns

            // The initial SELECT ... WHERE text is passed as the select sentence. Every item after
            // the first is then emitted as a separate "UNION ALL <same select> <condition>" rather
            // than being OR-ed into one WHERE.
            AddSelectItems(select.Items, sbSelect, dataProvider, ref currentNumParams, repository, ALL_OBJECTS_RESULT_COLUMNS, sbSelect.ToString());

            return sbSelect.ToString();
        }

        /// <summary>
        /// Builds the complete tree of objects descendance for all the specified objects. If no ids were specified, all objects will be included.
        /// </summary>
        /// <param name="ids">An array of ids to select.</param>
        /// <param name="dataProvider">A DataProvider for building specific queries.</param>
        /// <returns>
        /// A string with the query.
        /// </returns>
        public string BuildSelectObjectsTree(Guid[] ids, IDataProvider dataProvider)
        {
            string result = null;

            // Only Oracle and SQL Server have templates. Any other provider type leaves the result
            // null.
            if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                // The ids are inlined as quoted literals, not bound parameters. Each id is a Guid
                // formatted by ConcatIdsString, so it cannot contain a quote.
                result = Resources.SelectObjectsTreeOracle.Replace(IdsMark, ConcatIdsString(ids)).Replace(TABLENAME, CatalogTableName);
            }
            else if (dataProvider.ProviderType == EProviderType.SqlServer)
            {
                result = Resources.SelectObjectsTreeSqlServer.Replace(IdsMark, ConcatIdsString(ids)).Replace(TABLENAME, CatalogTableName);
            }

            return result;
        }

        /// <summary>
        /// Builds a query to select all objects references that point to the specified objects.
        /// </summary>
        /// <param name="ids">The ids of objects that will be referenced.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// <returns></returns>
        public string BuildSelectReferencesToObjects(Guid[] ids, IDataProvider dataProvider)
        {
            string result = null;

            if (dataProvider.ProviderType == EProviderType.Oracle)
            {
                result = Resources.SelectReferencesToObjectsOracle.Replace(IdsMark, ConcatIdsString(ids))
                                                                  .Replace(TABLENAME, CatalogTableName)
                                                                  .Replace(TABLEREFERENCES, ReferencesTableName);
            }
            else if (dataProvider.ProviderType == EProviderType.SqlServer)
            {
                // Same placeholder substitution as the Oracle branch, with the references table
                // name filled in as well.
                result = Resources.SelectReferencesToObjectsSqlServer.Replace(IdsMark, ConcatIdsString(ids))
                                                                     .Replace(TABLENAME, CatalogTableName)
                                                                     .Replace(TABLEREFERENCES, ReferencesTableName);
            }

            return result;
        }

        /// <summary>
        /// Builds a SQL statement that corresponds to the given select object specified.
        /// </summary>
        /// <param name="select">The select object.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <returns>
        /// String containing the built query.
        /// </returns>
        public string BuildSelectSql(Select select, IDataProvider dataProvider, IFileRepository repository)
        {
            // Query to get values instead of views
            string currentObject = CatalogTableName;

            // Validate if the database have the tagsview
            if ((_environmentServices).GetDbBuildValue() == 435)
            {
                // Database build 435 is read through the catalog view instead of the base table.
                // Every other build value reads the table directly.
                currentObject = CatalogView;
            }

            StringBuilder sbSelect = new StringBuilder("SELECT * FROM ");
            sbSelect.Append(currentObject).Append(" WHERE ");
            int currentNumParams = 0;

            const string ALL_OBJECTS_RESULT_COLUMNS = null; // all object columns

            // Unlike the OR-joined form, each select item here produces its own SELECT joined by
            // UNION ALL. An object matched by two items can therefore appear twice in the result.
            AddSelectItems(select.Items, sbSelect, dataProvider, ref currentNumParams, repository, ALL_OBJECTS_RESULT_COLUMNS, sbSelect.ToString());

            return sbSelect.ToString();
        }

        /// <summary>
        /// Builds a SELECT statement that returns only the id and parent id columns.
        /// </summary>
        /// <param name="select">The select object.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <returns>
        /// String containing the built query.
        /// </returns>
        public string BuildSelectIndexesSql(Select select, IDataProvider dataProvider, IFileRepository repository)
        {
            StringBuilder sql = new StringBuilder();

            foreach (SelectItem selItem in select.Items)
            {
                //Only select the guids corresponding to selected section/index
                string selidsStr = selItem.Indexes.Ids.Select(id => (id ?? string.Empty).Replace("'", "''")).Aggregate((current, next) => current + "', '" + next);

                // Format arguments are {0} the tags view, {1} the index name and {2} the joined
                // ids.
                sql.Append(string.Format(Resources.SelectCatalogGuidsByIndex, GetTagsView(), selItem.Indexes.Name, selidsStr));

                // Any include filters are appended right after this item's statement, so they
                // narrow that section only.
                AppendIndexIncludes(sql, selItem, dataProvider, repository);
            }

            // Append select sql of tags, references and objects
            return sql
                    .Append(" ")
                    .Append(Resources.SelectCatalogObjectsByIndex)
                    .Append(" ")
                    .Append(Resources.SelectCatalogReferencesByIndex)
                    .Append(" ")
                    .Append(string.Format(Resources.SelectCatalogTagValuesByIndex, GetTagsView()))
                    .ToString();
        }

        /// <summary>
        /// Builds a SELECT statements that returns only the function to add parameters when the language is Oracle.
        /// </summary>
        /// <param name="select">The select object.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <returns></returns>
        public string[] BuildSelectIndexesOracle(Select select, IDataProvider dataProvider, IFileRepository repository)
        {
            StringBuilder sql = new StringBuilder();

            // Marks the first section. Sections after it are prefixed with UNION so that all of
            // them form a single intermediate result.
            bool firstSection = true;

            foreach (SelectItem selItem in select.Items)
            {
                if (firstSection)
                {
                    firstSection = false;
                }
                else
                {
                    // Add union to previous select statements
                    sql.Append(" UNION ");
                }

                // Only select the guids corresponding to selected section/index
                string selidsStr = selItem.Indexes.Ids.Select(id => (id ?? string.Empty).Replace("'", "''")).Aggregate((current, next) => current + "', '" + next);

                // Unlike the SQL Server variant, the view name is not passed here. Only the index
                // name and the ids are formatted in.
                sql.Append(string.Format(Resources.SelectCatalogByIndexIntermediateResultOracle, selItem.Indexes.Name, selidsStr));

                AppendIndexIncludes(sql, selItem, dataProvider, repository);
            }

            // The same intermediate SQL is embedded in three separate statements: objects,
            // references and tag values. Parameters added by includes are shared by all three
            // texts, so all three must run against the same provider parameter set.
            return new[]{ 
                            string.Format(Resources.SelectCatalogObjectsByIndexOracle, sql.ToString()),
                            string.Format(Resources.SelectCatalogReferencesByIndexOracle, sql.ToString()),
                            string.Format(Resources.SelectCatalogTagValuesByIndexoracle, sql.ToString(), GetTagsView())
                        };
        }

        /// <summary>
        /// Builds a SELECT statement that returns only the  references columns.
        /// </summary>
        /// <returns>
        /// String containing the built query.
        /// </returns>
        public string BuildReferenceIdQueryByIndex()
        {
            return Resources.SelectCatalogReferencesByIndex;
        }

        /// <summary>
        /// Builds a statement to retrieve tags with the correct name.
        /// </summary>
        public string BuildLoadTagsQueryByIndex()
        {
            return string.Format(Resources.SelectCatalogTagValuesByIndex, GetTagsView());
        }

        /// <summary>
        /// Builds a SELECT statement that returns only the id and references columns.
        /// </summary>
        /// <param name="select">The select object.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <returns>
        /// String containing the built query.
        /// </returns>
        public string BuildReferenceIdQuery(Select select, IDataProvider dataProvider, IFileRepository repository)
        {

            // Query to get values instead of views
            StringBuilder sbSelect = new StringBuilder(string.Format("SELECT {0}.* FROM {1} INNER JOIN {0} ON {1}.guidObject = {0}.guidObjectRef ", ReferencesTableName, CatalogTableName));
            sbSelect.Append("WHERE ");
            int currentNumParams = 0;

            const string ALL_OBJECTS_RESULT_COLUMNS = null; // all object columns

            AddSelectItems(select.Items, sbSelect, dataProvider, ref currentNumParams, repository, ALL_OBJECTS_RESULT_COLUMNS, sbSelect.ToString());

            return sbSelect.ToString();
        }


        /// <summary>
        /// Builds the GUID object query.
        /// </summary>
        /// <param name="objectsIds">The objects ids.</param>
        /// <returns>A new string query to found GuidObject.</returns>
        public string BuildGuidObjectQuery(List<string> objectsIds)
        {
            StringBuilder query = new StringBuilder(string.Empty);
            StringBuilder queryStringIds = new StringBuilder(string.Empty);
            // #VALUESFILTER is replaced in the whole builder each time. This works only because
            // each chunk's placeholder is filled before the next chunk's text is appended.
            string queryString = string.Format("SELECT guidObject FROM {0} WHERE guidObject IN (#VALUESFILTER)", CatalogTableName);

            // Number of full chunks. For example, 1200 ids give Floor(1200/500) = 2 full chunks,
            // followed by a residue chunk of 200.
            int iterations = (int)Math.Floor(objectsIds.Count / (double)NUMBEROFRECORDS);
            int currenNumRecords = 0;

            // Iterate the values to create the querys for every list
            for (int i = 0; i < iterations; i++)
            {
                query.Append(queryString);
                List<string> range = objectsIds.GetRange(currenNumRecords, NUMBEROFRECORDS);
                queryStringIds = new StringBuilder(string.Empty);
                range.ForEach(id => queryStringIds.Append(string.Format("'{0}',", (id ?? string.Empty).Replace("'", "''"))));
                // Drops the trailing comma left by the last id.
                queryStringIds.Remove(queryStringIds.Length - 1, 1);
                query.Replace("#VALUESFILTER", queryStringIds.ToString());
                // Every full chunk ends with "UNION ". The residue chunk, or the removal in the
                // else branch, closes the statement.
                query.Append("UNION ");
                currenNumRecords = currenNumRecords + NUMBEROFRECORDS;
            }

            // Validate if exist residue records
            if (objectsIds.Count - currenNumRecords > 0)
            {
                query.Append(queryString);

                // Takes the ids left after the full chunks. With 1200 ids this is GetRange(1000,
                // 200).
                List<string> range = objectsIds.GetRange(currenNumRecords, objectsIds.Count - currenNumRecords);

                queryStringIds = new StringBuilder(string.Empty);
                range.ForEach(id => queryStringIds.Append(string.Format("'{0}',", (id ?? string.Empty).Replace("'", "''"))));
                queryStringIds.Remove(queryStringIds.Length - 1, 1);
                query.Replace("#VALUESFILTER", queryStringIds.ToString());
            }
            else
            {
                // Delete de "UNION " statement
                query.Remove(query.Length - 6, 6);
            }

            return query.ToString();
        }

        #region Indexes methods

        /// <summary>
        /// Append to the current select query the clauses when select items has includes
        /// </summary>
        /// <param name="resultQuery"></param>
        /// <param name="selectItem"></param>
        /// <param name="dataProvider"></param>
        /// <param name="repository"></param>
        private void AppendIndexIncludes(StringBuilder resultQuery, SelectItem selectItem, IDataProvider dataProvider, IFileRepository repository)
        {
            if (IsSelectWithInclude(selectItem))
            {
                // All includes are grouped in one parenthesised OR list, so any one matching
                // include satisfies the section.
                resultQuery.Append(" AND ( ");

                // Despite its name, this flag is true once an include has been written. It
                // controls when " OR " is needed.
                bool firstInclude = false;
                foreach (IndexInclude indexInclude in selectItem.Indexes.Includes)
                {
                    // Parameter numbering continues from the provider's current parameter count.
                    // This keeps names from colliding with parameters already added by earlier
                    // sections or includes.
                    int currentParam = dataProvider.Parameters.Count;

                    if (firstInclude)
                    {
                        resultQuery.Append(" OR ");
                    }

                    // The object type is written as a literal integer, not a parameter.
                    resultQuery.Append(" ( CAT.objType = ").Append((int)indexInclude.ObjectType);

                    // Returns the updated counter. Because the next include reads Parameters.Count
                    // again, the returned value is not carried forward.
                    currentParam = AddTagFilter(resultQuery, dataProvider, repository, indexInclude, currentParam);

                    resultQuery.Append(" ) ");

                    firstInclude = true;
                }

                resultQuery.Append(" ) ");
            }
        }

        private int AddTagFilter(StringBuilder resultQuery, IDataProvider dataProvider, IFileRepository repository, IndexInclude indexInclude, int parameterCount)
        {
            // An include without a tag expression filters on object type only.
            if (!string.IsNullOrEmpty(indexInclude.Tags))
            {
                resultQuery.Append(" AND ");

                ExpressionNode node = _expressionParser.ParseExpression(indexInclude.Tags);

                AddWhereTags(indexInclude.ObjectType, resultQuery, node, dataProvider, ref parameterCount, repository);
            }

            return parameterCount;
        }

        private static bool IsSelectWithInclude(SelectItem selectItem)
        {
            // A null or empty includes array means the section has no extra type or tag filter.
            return (selectItem.Indexes.Includes != null && selectItem.Indexes.Includes.Length > 0);
        }
        #endregion Indexes methods

        #region private methods

        /// <summary>
        /// Processes and adds information about the given items to the query.
        /// </summary>
        /// <param name="selectItems">The select items.</param>
        /// <param name="query">The query.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// <param name="numParams">A reference to the counter of parameters passed, to be updated.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <param name="parentWhere">A WHERE condition that the parents (current items) have to satisfy (null no parents condition).</param>
        private void AddSelectItems(SelectItem[] selectItems, StringBuilder query, IDataProvider dataProvider, ref int numParams, IFileRepository repository, string parentWhere, string SelectSentence = "")
        {
            foreach (SelectItem selItem in selectItems)
            {
                AddSelectItem(selItem, query, dataProvider, ref numParams, repository, parentWhere, SelectSentence);
            }
        }

        /// <summary>
        /// Processes and adds information about the given item to the query.
        /// </summary>
        /// <param name="selItem">The select item.</param>
        /// <param name="query">The query.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// <param name="numParams">A reference to the counter of parameters passed, to be updated.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <param name="parentWhere">A WHERE condition that the parents (current items) have to satisfy (null if there are no parents condition).</param>
        private void AddSelectItem(SelectItem selItem, StringBuilder query, IDataProvider dataProvider, ref int numParams, IFileRepository repository, string parentWhere, string SelectSentence)
        {
            // A nonzero parameter counter is used as the sign that something has already been
            // written. The item is then joined with OR, or with UNION ALL plus the repeated select
            // sentence when one is supplied. The very first item gets no separator.
            if (numParams > 0)
            {
                if (String.IsNullOrEmpty(SelectSentence))
                {
                    query.Append(" OR ");
                }
                else
                {
                    query.Append(string.Format(" UNION ALL {0} ", SelectSentence));
                }
            }

            StringBuilder itemWhere = new StringBuilder();

            // Open condition bracket
            itemWhere.Append("(");

            // Tracks whether a condition is already in the bracket, so later conditions know to
            // prefix " AND ".
            bool cond = false;

            // Object type
            if (selItem.Type != Objects.NONE && (int)selItem.Type != -1)
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append("objType = ").Append(paramName);
                dataProvider.AddParameter(paramName, EDataType.Int, 0, (int)selItem.Type);
                cond = true;
            }

            if (selItem.Where != null)
            {
                // Object id
                if (selItem.Where.Id != null && selItem.Where.Id.Length > 0)
                {
                    if (cond)
                    {
                        itemWhere.Append(" AND ");
                    }
                    AddWhereId(selItem, itemWhere, dataProvider, ref numParams);
                    cond = true;
                }

                // Object name
                if (!string.IsNullOrEmpty(selItem.Where.Name))
                {
                    if (cond)
                    {
                        itemWhere.Append(" AND ");
                    }
                    AddWhereName(selItem, itemWhere, dataProvider, ref numParams);
                    cond = true;
                }

                // Object's parent id
                if (parentWhere == null && selItem.Where.ParentId != null && selItem.Where.ParentId.Length > 0)
                {
                    if (cond)
                    {
                        itemWhere.Append(" AND ");
                    }
                    AddWhereParentId(selItem, itemWhere, dataProvider, ref numParams);
                    cond = true;
                }

                // Object tags
                if (!string.IsNullOrEmpty(selItem.Where.Tags))
                {
                    AddWhereTags(selItem, itemWhere, dataProvider, ref numParams, repository);
                    cond = true;
                }
            }

            // If this is not a root we must add parent's query (current item query).
            if (parentWhere != null)
            {
                if (cond)
                {
                    itemWhere.Append(" AND ");
                }

                // Nests the parent's complete condition as a subquery. Each level of children
                // therefore adds one more level of nesting: grandchildren test against a subquery
                // that contains the child condition, which contains the parent condition.
                itemWhere.Append("guidObjectParent IN (SELECT guidObject FROM ").Append(CatalogTableName).Append(" WHERE ").Append(parentWhere).Append(")");
            }

            // Close cond bracket
            itemWhere.Append(")");

            // Append current item query to main query
            query.Append(itemWhere.ToString());

            // Process item children
            if (selItem.Children != null && selItem.Children.Length > 0)
            {
                // The child's parent condition is this item's bracketed text, not the full
                // statement.
                AddSelectItems(selItem.Children, query, dataProvider, ref numParams, repository, itemWhere.ToString(), SelectSentence);
            }

            // Process item references
            if (selItem.References != null && selItem.References.Length > 0)
            {
                // References are matched through the references table, using this item's condition
                // to pick the referring objects.
                AddSelectReferences(selItem.References, query, dataProvider, ref numParams, repository, itemWhere.ToString(), SelectSentence);
            }
        }

        /// <summary>
        /// Processes and adds information about the given items references representation to the query.
        /// </summary>
        /// <param name="selectItems">The select items.</param>
        /// <param name="query">The query.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// <param name="numParams">A reference to the counter of parameters passed, to be updated.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <param name="parentWhere">A WHERE condition that the references (current items) have to satisfy (null if no parents condition).</param>
        private void AddSelectReferences(SelectItem[] selectItems, StringBuilder query, IDataProvider dataProvider, ref int numParams, IFileRepository repository, string parentWhere, string SelectSentence = "")
        {
            foreach (SelectItem selItem in selectItems)
            {
                this.AddSelectReference(selItem, query, dataProvider, ref numParams, repository, parentWhere, SelectSentence);
            }
        }

        /// <summary>
        /// Processes and adds information about the given item references representation to the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="selectItem">The select item.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// <param name="numParams">A reference to the counter of parameters passed, to be updated.</param>
        /// <param name="repository">IRepository Instance</param>
        /// <param name="parentWhere">A WHERE condition that the reference (current item) has to satisfy (null if no parents condition).</param>
        private void AddSelectReference(SelectItem selectItem, StringBuilder query, IDataProvider dataProvider, ref int numParams, IFileRepository repository, string parentWhere, string SelectSentence)
        {
            if (numParams > 0)
            {
                if (String.IsNullOrEmpty(SelectSentence))
                {
                    query.Append(" OR ");
                }
                else
                {
                    query.Append(string.Format(" UNION ALL {0} ", SelectSentence));
                }
            }

            StringBuilder itemWhere = new StringBuilder();

            // Open condition bracket
            itemWhere.Append("(guidObject IN (");

            // Open references select query
            itemWhere.Append("SELECT guidObjectTarget ").Append("FROM ").Append(ReferencesTableName).Append(" WHERE");

            bool cond = false;

            // Object type
            if (selectItem.Type == Objects.NONE)
            {
                // A reference must name a type or use -1 for any type. Objects.NONE is rejected.
                throw new ArithmeticException("Invalid object type.");
            }
            else if ((int)selectItem.Type != -1)
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(" objType = ").Append(paramName);
                dataProvider.AddParameter(paramName, EDataType.Int, 0, (int)selectItem.Type);
                cond = true;
            }

            // The referring-object condition is always written, so only the type filter needs a
            // trailing AND.
            if (cond) itemWhere.Append(" AND ");

            // Selects the targets of references whose source object (guidObjectRef) satisfies the
            // parent's condition.
            itemWhere.Append(" guidObjectRef IN (SELECT guidObject FROM ").Append(CatalogTableName).Append(" WHERE ").Append(parentWhere).Append(")");

            if (selectItem.Where != null)
            {
                // Object name
                if (!string.IsNullOrEmpty(selectItem.Where.Name))
                {
                    if (cond)
                    {
                        itemWhere.Append(" AND ");
                    }
                    AddWhereName(selectItem, itemWhere, dataProvider, ref numParams);
                }

                // Object's parent id
                if (parentWhere == null && selectItem.Where.ParentId != null && selectItem.Where.ParentId.Length > 0)
                {
                    if (cond)
                    {
                        itemWhere.Append(" AND ");
                    }
                    AddWhereParentId(selectItem, itemWhere, dataProvider, ref numParams);
                }

                // Object tags
                if (!string.IsNullOrEmpty(selectItem.Where.Tags))
                {
                    AddWhereTags(selectItem, itemWhere, dataProvider, ref numParams, repository);
                }
            }

            // Close brackets
            itemWhere.Append(")) ");

            // Append current subquery to query
            query.Append(itemWhere.ToString());

            // Process item children
            if (selectItem.Children != null && selectItem.Children.Length > 0)
            {
                // Children of a reference always use the OR form. The select sentence is not
                // passed further down, so no UNION ALL appears below this level.
                this.AddSelectItems(selectItem.Children, query, dataProvider, ref numParams, repository, itemWhere.ToString(), "");
            }

            // Process item references
            if (selectItem.References != null && selectItem.References.Length > 0)
            {
                this.AddSelectReferences(selectItem.References, query, dataProvider, ref numParams, repository, itemWhere.ToString(), "");
            }
        }

        /// <summary>
        /// Appends to the given stringbuilder a WHERE clause for the given object id.
        /// </summary>
        /// <param name="selItem">The select item to process. Cannot be NULL.</param>
        /// <param name="query">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// Updated numParams plus number of parameters added when building the where clause.
        private void AddWhereId(SelectItem selItem, StringBuilder query, IDataProvider dataProvider, ref int numParams)
        {
            // Guid's only need in!

            query.Append("guidObject IN (");

            int current = 0;
            // Each id is parsed with new Guid, which throws FormatException for malformed text. It
            // is bound as a Guid parameter, so no id text reaches the SQL.
            foreach (string idstr in selItem.Where.Id)
            {
                Guid id = new Guid(idstr);
                string paramName = _queryUtil.GetParamName(ref numParams);

                // A comma separates ids after the first.
                if (current > 0) query.Append(",");
                query.Append(paramName);
                dataProvider.AddParameter(paramName, EDataType.Guid, 0, id);

                current++;
            }

            query.Append(")");
        }

        /// <summary>
        /// Appends to the given builder a WHERE clause for the given object's name.
        /// </summary>
        /// <param name="selItem">The select item to process. Cannot be NULL.</param>
        /// <param name="query">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// Updated numParams plus number of parameters added when building the where clause.
        private void AddWhereName(SelectItem selItem, StringBuilder query, IDataProvider dataProvider, ref int numParams)
        {
            if (string.IsNullOrEmpty(selItem.Where.Name)) return;
            string paramName = _queryUtil.GetParamName(ref numParams);
            query.Append(" objName = ").Append(paramName);

            // Names are bound as VarChar with length 256.
            dataProvider.AddParameter(paramName, EDataType.VarChar, 256, selItem.Where.Name);
        }

        /// <summary>
        /// Appends to the given builder a WHERE clause for the given object's parent id.
        /// </summary>
        /// <param name="selItem">The select item to process.</param>
        /// <param name="query">String builder that stores the where conditions for the given item.</param>
        /// <param name="dataProvider">A data provider instance.</param>
        /// Updated numParams plus number of parameters added when building the where clause.
        private void AddWhereParentId(SelectItem selItem, StringBuilder query, IDataProvider dataProvider, ref int numParams)
        {
            if (selItem.Where.ParentId == null || selItem.Where.ParentId.Length == 0) return;

            // A single value of "NULL" in any letter case means top-level objects, the ones with
            // no parent. "NULL" mixed with other ids is parsed as a Guid and fails.
            if (selItem.Where.ParentId.Length == 1 && string.Compare(selItem.Where.ParentId[0].ToUpper(), "NULL") == 0)//With one value and the value is NULL
            {
                query.Append(" (guidObjectParent IS NULL)");
                return;
            }

            // Else..
            bool first = false;
            query.Append(" guidObjectParent IN (");
            foreach (string idstr in selItem.Where.ParentId)
            {
                Guid id = new Guid(idstr);
                string paramName = _queryUtil.GetParamName(ref numParams);

                query.Append(first ? "," : string.Empty).Append(paramName);
                dataProvider.AddParameter(paramName, EDataType.Guid, 0, id);
                first = true;
            }
            query.Append(")");
        }

        /// <summary>
        /// Appends to the given builder a WHERE clause for the given object's tags.
        /// </summary>
        /// <param name="selItem">The select item to process. Cannot be NULL.</param>
        /// <param name="itemWhere">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// <param name="repository">IFileRepository to get tags details</param>
        /// <param name="numParams">
        /// Updated numParams plus number of parameters added when building the where clause.
        /// </param>
        private void AddWhereTags(SelectItem selItem, StringBuilder itemWhere, IDataProvider dataProvider, ref int numParams, IFileRepository repository)
        {
            if (string.IsNullOrEmpty(selItem.Where.Tags)) return;

            // The tag text is parsed into an expression tree. Its nodes are translated recursively
            // and wrapped in a single parenthesised group.
            ExpressionNode node = _expressionParser.ParseExpression(selItem.Where.Tags);
            itemWhere.Append(" AND (");
            AddWhereTags(selItem.Type, itemWhere, node, dataProvider, ref numParams, repository);
            itemWhere.Append(")");
        }

        /// <summary>
        /// Adds a representation of the logic contained in the current expression node to the
        /// query, using the specified table column names.
        /// </summary>
        /// <param name="objType">The object type from the tree.</param>
        /// <param name="itemWhere">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="expNode">The expression node.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// <param name="numParams">
        /// Updated numParams plus number of parameters added when building the where clause.
        /// </param>
        /// <param name="repository">IFileRepository to get tags details</param>
        private void AddWhereTags(Objects objType, StringBuilder itemWhere, ExpressionNode expNode,
            IDataProvider dataProvider, ref int numParams, IFileRepository repository)
        {
            // Decide into which handler we can send the procesing
            if (expNode.Operator == ExpressionOperator.And || expNode.Operator == ExpressionOperator.Or)
            {
                // Left node
                AddWhereTags(objType, itemWhere, expNode.LeftNode, dataProvider, ref numParams, repository);
                itemWhere.Append(" ").Append(_queryUtil.GetOperatorString(expNode.Operator)).Append(" ");
                // Right node
                AddWhereTags(objType, itemWhere, expNode.RightNode, dataProvider, ref numParams, repository);
            }
            else if (expNode.Operator == ExpressionOperator.Like)
            {
                AddWhereTagsContains(objType, itemWhere, expNode, dataProvider, ref numParams, repository);
            }
            else if (expNode.Operator == ExpressionOperator.None)
            {
                // A leaf node with no operator cannot be translated.
                throw new InvalidExpressionException();
            }
            else //Any other type of expressions..
            {
                AddWhereTagsComparison(objType, itemWhere, expNode, dataProvider, ref numParams, repository);
            }
        }

        /// <summary>
        /// Adds a representation of the logic contained in the current expression node to the
        /// query, using the specified table column names
        /// </summary>
        /// <param name="objType">The object type from the tree.</param>
        /// <param name="itemWhere">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="expNode">The expression node.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// <param name="numParams">
        /// Updated numParams plus number of parameters added when building the where clause.
        /// </param>
        /// <param name="repository">IFileRepository to get tags details</param>
        private void AddWhereTagsContains(Objects objType, StringBuilder itemWhere, ExpressionNode expNode, IDataProvider dataProvider, ref int numParams, IFileRepository repository)
        {
            string compareValue = string.Empty;
            Guid tagId = _queryUtil.GetTagId(objType, expNode, repository, ref compareValue);
            Type tagDataType = _queryUtil.GetTagDataType(objType, tagId, repository);

            //Tag name will only be of type string since this method is considered only
            //for string values.            
            if (tagDataType != typeof(string))
            {
                throw new InvalidExpressionException();
            }

            itemWhere.Append("guidObject IN ");
            // The tag id is a Guid from the repository, so it is inlined as a literal. The
            // compared value is bound as a parameter.
            itemWhere.Append("(SELECT DISTINCT (taggedObject) FROM ").Append(TagValuesTableName).Append(" WHERE (tagType = '").Append(tagId.ToString()).Append("' AND ");

            itemWhere.Append(GetValueColumnQueryString(dataProvider.ProviderType, tagDataType));
            itemWhere.Append(_queryUtil.GetOperatorString(expNode.Operator)).Append(" ");
            if (expNode.Operator == ExpressionOperator.In)
            {
                AddWhereTagsIn(itemWhere, expNode, dataProvider, ref numParams, tagDataType);
            }
            else
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(paramName);

                // Only string tags get here, so this is the only parameter type needed.
                if (tagDataType == typeof(string))
                    dataProvider.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue));
            }
            itemWhere.Append("))");
        }

        /// <summary>
        /// Adds a representation of the logic contained in the current expression node to the
        /// query, using the specified table column names
        /// </summary>
        /// <param name="objType">The object type from the tree.</param>
        /// <param name="itemWhere">String builder that stores the where conditions for the given item. Cannot be NULL.</param>
        /// <param name="expNode">The expression node.</param>
        /// <param name="dataProvider">A data provider instance. Cannot be NULL.</param>
        /// <param name="numParams">
        /// Updated numParams plus number of parameters added when building the where clause.
        /// </param>
        /// <param name="repository">IFileRepository to get tags details</param>
        private void AddWhereTagsComparison(Objects objType, StringBuilder itemWhere, ExpressionNode expNode,
            IDataProvider dataProvider, ref int numParams, IFileRepository repository)
        {
            string compareValue = string.Empty;

            // Get the tag's row information
            Guid tagId = _queryUtil.GetTagId(objType, expNode, repository, ref compareValue);
            Type tagDataType = _queryUtil.GetTagDataType(objType, tagId, repository);

            // Runs the tag filter once, ahead of time, on its own provider. The matching object
            // ids can then be inlined as parameters instead of a subquery.
            DataTable dtTaggedObjects = GetTaggedObjects(objType, expNode, repository, dataProvider);

            // Zero rows, or more than 1000, fall back to the subquery. Between 1 and 1000 rows the
            // ids are bound as individual parameters. The subquery is re-evaluated by the main
            // statement, so a zero-row prefetch still produces a valid condition.
            if (dtTaggedObjects.Rows.Count == 0 || dtTaggedObjects.Rows.Count > 1000)
            {
                //when no values are found using the temporal data table or more than 1000 rows there is pass to the previous mechanism (subquery)
                this.AddWhereTagsComparisonUsingSubquery(itemWhere, expNode, tagDataType, tagId, compareValue, dataProvider, ref numParams);
            }
            else
            {
                this.AddWhereTagsComparisonUsingDataTable(itemWhere, dataProvider, ref numParams, dtTaggedObjects);
            }
        }

        /// <summary>
        /// Adds the where tags comparison using subquery.
        /// </summary>
        /// <param name="itemWhere">The item where.</param>
        /// <param name="expNode">The exp node.</param>
        /// <param name="tagDataType">Type of the tag data.</param>
        /// <param name="tagId">The tag id.</param>
        /// <param name="compareValue">The compare value.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="numParams">The num params.</param>
        private void AddWhereTagsComparisonUsingSubquery(StringBuilder itemWhere, ExpressionNode expNode, Type tagDataType, Guid tagId, string compareValue, IDataProvider dataProvider, ref int numParams)
        {
            itemWhere.Append("guidObject IN ");
            itemWhere.Append("(SELECT DISTINCT (taggedObject) FROM ").Append(TagValuesTableName).Append(" WHERE (tagType = '").Append(tagId.ToString()).Append("' AND ");
            itemWhere.Append(GetValueColumnQueryString(dataProvider.ProviderType, tagDataType));
            itemWhere.Append(_queryUtil.GetOperatorString(expNode.Operator)).Append(" ");
            if (expNode.Operator == ExpressionOperator.In)
            {
                AddWhereTagsIn(itemWhere, expNode, dataProvider, ref numParams, tagDataType);
            }
            else
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(paramName);
                if (tagDataType == typeof(string))
                    dataProvider.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue));
                else if (tagDataType == typeof(Double))
                {
                    double paramValue = 0;
                    Double.TryParse(_queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue), out paramValue);
                    dataProvider.AddParameter(paramName, EDataType.Float, 0, paramValue);
                }
                else if (tagDataType == typeof(bool))
                {
                    // Booleans are bound as uppercased text. This matches Oracle's UPPER(value)
                    // column expression, so the value 'true' is sent as TRUE.
                    dataProvider.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue.ToUpper()));
                }
            }
            itemWhere.Append("))");
        }

        /// <summary>
        /// Adds the where tags comparison using data table.
        /// </summary>
        /// <param name="itemWhere">The item where.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="numParams">The num params.</param>
        /// <param name="dtTaggedObjects">The dt tagged objects.</param>
        private void AddWhereTagsComparisonUsingDataTable(StringBuilder itemWhere, IDataProvider dataProvider, ref int numParams, DataTable dtTaggedObjects)
        {
            itemWhere.Append("guidObject IN ");
            itemWhere.Append("(");
            for (int i = 0; i < dtTaggedObjects.Rows.Count; i++)
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(paramName);

                // A comma separates ids after the first; none follows the last.
                if (i != dtTaggedObjects.Rows.Count - 1)
                    itemWhere.Append(", ");

                // Column 0 of each prefetched row is bound as text. With up to 1000 rows this adds
                // up to 1000 parameters to the main provider.
                dataProvider.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(dtTaggedObjects.Rows[i][0].ToString()));
            }

            // Writes IN (null) so an empty list is still valid SQL. It matches no rows.
            if (dtTaggedObjects.Rows.Count == 0)
            {
                itemWhere.Append("null");
            }
            itemWhere.Append(")");
        }

        /// <summary>
        /// Gets the tagged objects.
        /// </summary>
        /// <param name="objType">Type of the obj.</param>
        /// <param name="expNode">The exp node.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns></returns>
        private DataTable GetTaggedObjects(Objects objType, ExpressionNode expNode, IFileRepository repository, IDataProvider dataProvider)
        {
            string compareValue = string.Empty;
            Guid tagId = _queryUtil.GetTagId(objType, expNode, repository, ref compareValue);
            Type tagDataType = _queryUtil.GetTagDataType(objType, tagId, repository);

            int numParams = 0;
            // A separate provider keeps the prefetch parameters out of the caller's provider. That
            // is also why numbering restarts at 0 here.
            IDataProvider dataProvider2 = dataProvider.CreateNewProvider(dataProvider.DatabaseConfiguration);

            StringBuilder itemWhere = new StringBuilder("SELECT DISTINCT (taggedObject) FROM ").Append(TagValuesTableName).Append(" WHERE (tagType = '").Append(tagId.ToString()).Append("' AND ");
            itemWhere.Append(GetValueColumnQueryString(dataProvider2.ProviderType, tagDataType));
            itemWhere.Append(_queryUtil.GetOperatorString(expNode.Operator)).Append(" ");
            if (expNode.Operator == ExpressionOperator.In)
            {
                AddWhereTagsIn(itemWhere, expNode, dataProvider2, ref numParams, tagDataType);
            }
            else
            {
                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(paramName);
                if (tagDataType == typeof(string))
                    dataProvider2.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue));
                else if (tagDataType == typeof(Double))
                {
                    double paramValue = 0;
                    Double.TryParse(_queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue), out paramValue);
                    dataProvider2.AddParameter(paramName, EDataType.Float, 0, paramValue);
                }
                else if (tagDataType == typeof(bool))
                {
                    dataProvider2.AddParameter(paramName, EDataType.VarChar, 4000, _queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue.ToUpper()));
                }
            }
            // Closes only the WHERE bracket. This is a standalone statement, not a nested IN
            // subquery.
            itemWhere.Append(")");

            // The result table is named TAGGEDOBJECTS so it can be fetched by name from the
            // returned data set.
            return dataProvider2.RunQuery(itemWhere.ToString(), "TAGGEDOBJECTS").Tables["TAGGEDOBJECTS"];
        }

        /// <summary>
        /// Gets the parameter boolean value.
        /// </summary>
        /// <param name="compareValue">The compare value.</param>
        /// <returns></returns>
        private bool GetParameterBooleanValue(string compareValue)
        {
            // Convert.ToBoolean accepts only "True" or "False", in any case, after trimming and
            // quote removal. Any other text throws FormatException.
            return Convert.ToBoolean(_queryUtil.GetTrimmedValueWithoutSingleQuotes(compareValue));
        }

        /// <summary>
        /// Gets the value column query string.
        /// </summary>
        /// <param name="dataProviderType">Type of the data provider.</param>
        /// <param name="tagDataType">Type of the tag data.</param>
        /// <returns></returns>
        private string GetValueColumnQueryString(EProviderType dataProviderType, Type tagDataType)
        {
            string valueColumnQueryString = string.Empty;
            switch (dataProviderType)
            {
                //SQL Server
                case EProviderType.SqlServer:
                    // SQL Server compares string and bool tags on the raw value column. Numeric
                    // tags go through NVARCHAR(MAX) and then NUMERIC(18,4), so a stored 3.14159
                    // compares as 3.1416.
                    if (tagDataType == typeof(string) || tagDataType == typeof(bool))
                        valueColumnQueryString = "value ";
                    else if (tagDataType == typeof(double))
                        valueColumnQueryString = "CAST(CONVERT(NVARCHAR(MAX), value) AS NUMERIC(18,4)) ";
                    break;

                //Oracle
                case EProviderType.Oracle:
                    // Oracle uppercases bool values so they match the uppercased TRUE/FALSE
                    // parameter, and converts numeric tags with TO_NUMBER.
                    if (tagDataType == typeof(string))
                        valueColumnQueryString = "value ";
                    else if (tagDataType == typeof(bool))
                        valueColumnQueryString = "UPPER(value) ";
                    else if (tagDataType == typeof(double))
                        valueColumnQueryString = "TO_NUMBER(value) ";
                    break;
            }
            // For other provider or tag types the result is an empty string, and the operator then
            // follows "AND " directly.
            return valueColumnQueryString;
        }

        /// <summary>
        /// Appends the clause where a tag contains a list of values.
        /// Example: tag(ViewsSupport) IN ('Intermediate','Create')
        /// </summary>
        /// <param name="itemWhere">The item where.</param>
        /// <param name="expNode">The exp node.</param>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="numParams">The num params.</param>
        /// <param name="tagDataType">Type of the tag data.</param>
        private void AddWhereTagsIn(StringBuilder itemWhere, ExpressionNode expNode, IDataProvider dataProvider, ref int numParams, Type tagDataType)
        {
            // The IN list comes from the right node's text, split on commas with empty entries
            // dropped. For example, "'a',,'b'" yields two values. An entry containing a comma
            // inside quotes would also be split.
            string[] values = expNode.RightNode.Value.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 0)
                throw new InvalidExpressionException();

            itemWhere.Append("(");
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                    itemWhere.Append(",");

                string paramName = _queryUtil.GetParamName(ref numParams);
                itemWhere.Append(paramName);
                if (tagDataType == typeof(string))
                    dataProvider.AddParameter(paramName, EDataType.VarChar, 100, _queryUtil.GetTrimmedValueWithoutSingleQuotes(values[i]));
                else if (tagDataType == typeof(double))
                {
                    double paramValue = 0;
                    Double.TryParse(_queryUtil.GetTrimmedValueWithoutSingleQuotes(values[i]), out paramValue);
                    dataProvider.AddParameter(paramName, EDataType.Float, 0, paramValue);
                }
                else if (tagDataType == typeof(bool))
                {
                    // Inside IN, a bool is bound as a Boolean parameter. Single comparisons bind
                    // bools as uppercased text instead.
                    dataProvider.AddParameter(paramName, EDataType.Boolean, 0, GetParameterBooleanValue(values[i]));
                }
            }
            itemWhere.Append(")");
        }

        /// <summary>
        /// Concats an array of ids.
        /// </summary>
        private string ConcatIdsString(Guid[] ids)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < ids.Length; i++)
            {
                // Produces 'id1','id2' with no trailing comma. An empty array gives an empty
                // string.
                sb.Append(i > 0 ? ",'" : "'").Append(ids[i].ToString()).Append("'");
            }

            return sb.ToString();
        }
        #endregion private methods

        #region Dynamic properties

        /// <summary>
        /// Gets the tags view name.
        /// </summary>
        /// <returns></returns>
        private string GetTagsView()
        {
            // Always the fixed view name. The lazy field above only defers this lookup.
            return VIEWTAGVALUES_TABLENAME;
        }

        #endregion
    }
}
