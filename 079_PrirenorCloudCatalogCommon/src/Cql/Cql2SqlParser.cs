/*
 * Translates a CQL string into one parameterized SQL statement over the catalog tables. The
 * inherited parser turns the CQL into a list of Select objects, and BuildQuery writes each one as
 * a SELECT, joining them with UNION ALL. A Select that has children becomes a PARENT common table
 * expression whose child branches join back to it. A Select that asks for tags becomes an outer
 * SELECT over a grouped derived table that pivots tag values into columns. Every literal value
 * becomes a numbered parameter, and the table, view and SQL dialect are chosen from the
 * environment and the optional configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence;

namespace Prirenor.Cloud.Catalog.Common.Cql
{
    public class Cql2SqlParser : BasicCqlParser
    {
        /// <summary>
        /// The server column list has no synchronized, deleted, isSystem or isInProduction columns,
        /// so server and local queries return different column sets.
        /// </summary>
        private const string SELECT_BASIC_CLAUSE_LOCAL = "SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName, c.deployOnParent AS deployOnParent, c.modifiedDate AS modifiedDate, c.modifiedByUser AS modifiedByUser, c.synchronized AS synchronized, c.deleted AS deleted, c.isOverride AS isOverride, c.isSystem AS isSystem, c.isInProduction AS isInProduction, c.changeSetId AS changeSetId";
        private const string SELECT_BASIC_CLAUSE_SERVER = "SELECT c.guidObject AS guidObject, c.guidObjectParent AS guidObjectParent, c.objName AS objName, c.objType AS objType, c.objTypeName AS objTypeName, c.deployOnParent AS deployOnParent, c.modifiedDate AS modifiedDate, c.modifiedByUser AS modifiedByUser, c.isOverride AS isOverride, c.changeSetId AS changeSetId";
        /// <summary>
        /// The GROUP BY clauses start with a ")" that closes the derived table which BuildPreSelect
        /// opened with "FROM(". They alias it t and join the catalog back as c, so the outer SELECT
        /// can read both catalog columns and pivoted tag columns.
        /// </summary>
        private const string GROUPBY_CLAUSE_LOCAL = "GROUP BY c.guidobject, t.taggedobject) t JOIN babizagicatalog c ON c.guidObject = t.guidObject ";
        private const string GROUPBY_CLAUSE_SERVER = "GROUP BY c.guidobject, t.taggedobject, c.rootObject) t JOIN vwBA_Catalog_BABIZAGICATALOG c ON c.guidObject = t.guidObject AND c.rootObject = t.rootObject ";
        private const string GROUPBY_CLAUSE_SERVER_112 = "GROUP BY c.guidobject, t.taggedobject, c.rootObject) t JOIN vwBA_Catalog3_BABIZAGICATALOG c ON c.guidObject = t.guidObject AND c.rootObject = t.rootObject ";
        private const string CLIENT_CONTENT_COLUMN = "c.objContent AS objContent";
        private const string SERVER_CONTENT_COLUMN_CLOUD = "c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat";
        private const string SERVER_CONTENT_COLUMN_ONPREMISE = "c.objContentResolved AS objContentResolved, c.contentFormat AS contentFormat, CASE WHEN c.objContentResolved IS NULL THEN c.objContent ELSE NULL END AS objContent";
        private const string CLIENT_NULL_CONTENT_COLUMN = "NULL AS objContent";
        private const string SERVER_NULL_CONTENT_COLUMN_CLOUD = "NULL AS objContentResolved, NULL AS contentFormat";
        private const string SERVER_NULL_CONTENT_COLUMN_ONPREMISE = "NULL AS objContentResolved, NULL AS contentFormat, NULL AS objContent";
        private const string FROM_CLAUSE_LOCAL = "FROM BABIZAGICATALOG c ";
        private const string FROM_CLAUSE_SERVER = "FROM vwBA_Catalog_BABIZAGICATALOG c ";
        private const string FROM_CLAUSE_SERVER_112 = "FROM vwBA_Catalog3_BABIZAGICATALOG c ";
        private const string JOIN_INDEX_CLAUSE = "JOIN BACATALOGINDEXEDOBJECTS i ON c.guidObject = i.targetGuid ";
        private const string JOIN_DATA_TAG_CLAUSE_LOCAL = "LEFT JOIN BATAGVALUE t ON c.guidObject = t.taggedObject ";
        private const string JOIN_DATA_TAG_CLAUSE_SERVER = "LEFT JOIN vwBA_Catalog_BATAGVALUE t ON c.guidObject = t.taggedObject ";
        private const string JOIN_DATA_TAG_CLAUSE_SERVER_112 = "LEFT JOIN vwBA_Catalog3_BATAGVALUE t ON c.guidObject = t.taggedObject ";
        /// <summary>
        /// Oracle compares LOWER(tagName) with the lowercased name in {0} and uses the original
        /// name in {1} as the alias. The other two clauses use {0} for both.
        /// </summary>
        private const string DATA_TAG_CLAUSE_SERVER_ORACLE = "MAX(CASE WHEN LOWER(tagName)= '{0}' THEN value END) {1}";
        private const string DATA_TAG_CLAUSE_LOCAL = "MAX(CASE WHEN tagName='{0}' THEN value END) collate NOCASE {0}";
        private const string DATA_TAG_CLAUSE_SERVER_SQL = "MAX(CASE WHEN tagName='{0}' THEN value END) {0}";
        private const string WHERE = "WHERE ";
        private const string OR = " OR ";
        private const string AND = " AND ";
        private const string OPEN_PARENTHESIS = "(";
        private const string CLOSE_PARENTHESIS = ")";
        private const string FILTER_BY_TYPE = "c.objTypeName = {0}";
        private const string FILTER_BY_GUID = "c.guidObject IN ({0})";
        private const string FILTER_BY_ROOT = "c.rootObject = {0}";
        private const string FILTER_BY_NAME = "c.objName = {0}";
        private const string FILTER_BY_PARENT = "c.guidObjectParent IN ({0})";
        private const string INDEXED_FILTER_BY_GUID = "i.sourceGuid IN ({0})";
        private const string FILTER_BY_INDEX = "i.name = {0}";
        private const string SPACE = " ";
        private const string FILTER_BY_DELETED_INDEX = "(i.deleted IS NULL OR i.deleted = 0)";
        private const string UNION = "UNION ALL ";
        /// <summary>
        /// The PARENT expression holds the top-level rows. Each child branch joins its own rows to
        /// PARENT through guidObjectParent.
        /// </summary>
        private const string WITH_CLAUSE = "WITH PARENT AS ";
        private const string FROM_PARENT_CLAUSE = "SELECT * FROM PARENT c ";
        private const string JOIN_PARENT_CLAUSE = "INNER JOIN PARENT p ON c.guidObjectParent = p.guidObject ";
        private const string COLUMN_TAGGEDOBJECT = "taggedObject";
        private readonly Environment _environment;
        /// <summary>
        /// Stays null when the one-argument constructor is used, and every configuration check then
        /// falls back to the cloud content columns, the non-11.2 views and the local tag clause.
        /// </summary>
        private readonly ICatalogConfiguration _configuration;
        /// <summary>
        /// Set by every ParseCql call and read by BuildQuery, so each parse replaces the result of
        /// the previous one.
        /// </summary>
        private List<BasicCqlParser.Select> _mainSelect;
        public Cql2SqlParser(Environment environment, ICatalogConfiguration configuration)
        {
            _environment = environment;
            _configuration = configuration;
        }

        public Cql2SqlParser(Environment environment)
        {
            _environment = environment;
        }

        public ParameterizedQuery ParseCql(string cql)
        {
            return ParseCql(cql, null);
        }

        /// <summary>
        /// LocateIndexedByGuids appends to indexedBy, so the caller's list comes back holding the
        /// Guids of every index-filtered Select, nested ones included.
        /// </summary>
        public ParameterizedQuery ParseCql(string cql, List<Guid> indexedBy)
        {
            _mainSelect = ParseCqlExpresion(cql, null);
            if (indexedBy != null)
            {
                LocateIndexedByGuids(_mainSelect, indexedBy);
            }
            return BuildQuery(cql);
        }

        /// <summary>
        /// Same as the two-argument overload, except that root is passed to ParseCqlExpresion along
        /// with the CQL.
        /// </summary>
        public ParameterizedQuery ParseCql(Guid root, string cql, List<Guid> indexedBy)
        {
            _mainSelect = ParseCqlExpresion(cql, root);
            if (indexedBy != null)
            {
                LocateIndexedByGuids(_mainSelect, indexedBy);
            }
            return BuildQuery(cql);
        }

        /// <summary>
        /// Builds the SQL text and the parameter list together, so the placeholder numbers in the
        /// text always match the positions in the list. With three top-level selects, " UNION ALL "
        /// is written after the first and the second only, because count starts at 1 and is
        /// compared before it is incremented. The original CQL is returned with the query.
        /// </summary>
        private ParameterizedQuery BuildQuery(string cql)
        {
            StringBuilder sb = new StringBuilder();
            List<DatabaseQueryParameter> parameters = new List<DatabaseQueryParameter>();

            int count = 1;
            foreach (Select select in _mainSelect)
            {
                if (select.Children.Count > 0)
                {
                    BuildCTE(select, sb, parameters);
                }
                else
                {
                    // The call order matters: BuildPreSelect opens the outer SELECT and "FROM("
                    // and BuildPostSelect closes them, with the inner SELECT, FROM and WHERE
                    // written in between. When IncludeTags is false, the pre and post steps write
                    // nothing.
                    BuildPreSelect(select, sb);
                    BuildSelect(select, sb);
                    BuildFrom(select, sb);
                    BuildWhere(select, sb, parameters);
                    BuildPostSelect(select, sb, parameters);
                }
                
                if (count < _mainSelect.Count)
                {
                    sb.Append(SPACE);
                    sb.Append(UNION);
                }
                count++;
            }
            return new ParameterizedQuery { Sql = sb.ToString(), Parameters = parameters, Cql = cql };
        }

        private string AppendParameter(List<DatabaseQueryParameter> parameters, SqlDbType dbType, object value)
        {
            DatabaseQueryParameter parameter = new DatabaseQueryParameter { Name = "p" + parameters.Count, Type = dbType, Value = value };
            parameters.Add(parameter);
            return "@" + parameter.Name;
        }

        /// <summary>
        /// Writes "WITH PARENT AS (" then the parent query, then ")SELECT * FROM PARENT c", then
        /// one " UNION ALL " branch per child. The tag list is collected over the parent and all
        /// children so that every branch can be padded to the same set of tag columns, which UNION
        /// ALL requires.
        /// </summary>
        private void BuildCTE(Select select, StringBuilder sb, List<DatabaseQueryParameter> parameters)
        {
            var allSelects = new List<Select> {select};
            allSelects.AddRange(select.Children);

            List<string> adicionalTags = GetAllTags(allSelects).ToList();
            sb.Append(WITH_CLAUSE).Append(OPEN_PARENTHESIS);
            BuildPreSelect(select, sb, adicionalTags);
            BuildSelect(select, sb, adicionalTags);
            BuildFrom(select, sb);
            BuildWhere(select, sb, parameters);
            BuildPostSelect(select, sb, parameters);
            sb.Append(CLOSE_PARENTHESIS);
            sb.Append(FROM_PARENT_CLAUSE);
            foreach (Select child in select.Children)
            {
                sb.Append(UNION);
                BuildPreSelect(child, sb, adicionalTags);
                BuildSelect(child, sb, adicionalTags);
                BuildFrom(child, sb);
                // A child whose Filter.Type is null or "All" gets no WHERE and no GROUP BY, so its
                // branch keeps every row that joins to PARENT.
                if (child.Filter.Type != null && child.Filter.Type != "All")
                {
                    BuildWhere(child, sb, parameters);
                    BuildPostSelect(child, sb, parameters);
                }
            }
        }

        /// <summary>
        /// Without tags, this writes the full basic SELECT. With tags, it writes the inner SELECT
        /// of the derived table: guidObject, rootObject, taggedObject, and one MAX(CASE ...)
        /// aggregate per tag, which turns tag rows into columns.
        /// </summary>
        private void BuildSelect(Select select, StringBuilder sb, IList<string> adicionalTags = null)
        {
            if (!select.IncludeTags)
            {
                BuildBasicSelect(select, sb, adicionalTags);
                sb.Append(SPACE);
                return;
            }
            
            if (adicionalTags != null)
            {
                AddAditionalTags(select, sb, adicionalTags);
            }

            sb.Append("SELECT c.guidobject AS guidObject, c.rootObject AS rootObject");
            sb.Append($", t.{COLUMN_TAGGEDOBJECT}");
            sb.Append(GetSbTags(select, true));
            sb.Append(SPACE);
        }

        /// <summary>
        /// Writes nothing unless tags are included. Otherwise it writes the outer SELECT with the
        /// basic columns, taggedObject and the plain tag column names read from t, then opens
        /// "FROM(" for the inner query.
        /// </summary>
        private void BuildPreSelect(Select select, StringBuilder sb, IList<string> adicionalTags = null)
        {
            if (!select.IncludeTags)
            {
                return;
            }

            BuildBasicSelect(select, sb, adicionalTags);
            sb.Append($", t.{COLUMN_TAGGEDOBJECT}");
            sb.Append(GetSbTags(select, false));

            sb.Append(SPACE);
            sb.Append("FROM");
            sb.Append(OPEN_PARENTHESIS);
        }

        /// <summary>
        /// The content columns depend on the environment, and for the server also on IsOnPremises.
        /// On-premises adds an objContent column that is filled only when objContentResolved is
        /// null. When neither content nor data tags are requested, NULL placeholders with the same
        /// aliases keep the column shape. When only data tags are requested, no content column is
        /// written at all.
        /// </summary>
        private void BuildBasicSelect(Select select, StringBuilder sb, IList<string> adicionalTags)
        {
            sb.Append(_environment == Environment.SERVER ? SELECT_BASIC_CLAUSE_SERVER : SELECT_BASIC_CLAUSE_LOCAL);
            if (select.IncludeContent)
            {
                sb.AppendFormat(", {0}", _environment == Environment.SERVER ? _configuration != null && _configuration.IsOnPremises ? SERVER_CONTENT_COLUMN_ONPREMISE : SERVER_CONTENT_COLUMN_CLOUD : CLIENT_CONTENT_COLUMN);
            }
            else if (!select.IncludeDataTag)
            {
                sb.AppendFormat(", {0}", _environment == Environment.SERVER ? _configuration != null && _configuration.IsOnPremises ? SERVER_NULL_CONTENT_COLUMN_ONPREMISE : SERVER_NULL_CONTENT_COLUMN_CLOUD : CLIENT_NULL_CONTENT_COLUMN);
            }

            if (adicionalTags != null)
            {
                AddAditionalTags(select, sb, adicionalTags);
            }
        }

        /// <summary>
        /// Collects the tag columns this Select already projects: taggedObject, tags from its tag
        /// expressions, and its comma-separated DataTagFilter. It then appends ", NULL AS name" for
        /// every union-wide tag it lacks. For example, if adicionalTags is [taggedObject, Status,
        /// Owner] and the Select has DataTagFilter "Status" without IncludeTags, it appends ", NULL
        /// AS taggedObject, NULL AS Owner".
        /// </summary>
        private static void AddAditionalTags(Select select, StringBuilder sb, IList<string> adicionalTags)
        {
            var actualTags = new List<string>();

            if (select.IncludeTags)
            {
                actualTags.Add(COLUMN_TAGGEDOBJECT);
            }

            if (select.Filter.IndexIncludes != null)
            {
                foreach (WhereIndexInclude wii in select.Filter.IndexIncludes.Where(include => include.TagExpression != null))
                {
                    actualTags.AddRange(wii.TagExpression.Tags);
                }
            }

            if (select.Filter.DataTagFilter != null)
            {
                // The filter is split on commas only, without trimming, so a list such as "A, B"
                // yields the entry " B".
                actualTags.AddRange(select.Filter.DataTagFilter.Split(','));
            }

            foreach (string tag in adicionalTags.Where(x => !actualTags.Contains(x)))
            {
                sb.Append(string.Format(", NULL AS {0}", tag));
            }
        }

        /// <summary>
        /// Only Selects with IncludeTags contribute. taggedObject is added once, before the first
        /// tag, so it leads the list. Duplicates are dropped by Distinct, so if a parent and a
        /// child both filter on "Status", one column name results.
        /// </summary>
        private static IEnumerable<string> GetAllTags(IEnumerable<Select> selects)
        {
            var tags = new List<string>();
            var foundColumnTagOnObjects = false;

            foreach (Select select in selects.Where(x => x.IncludeTags))
            {
                if (select.IncludeTags)
                {
                    if (!foundColumnTagOnObjects)
                    {
                        tags.Add(COLUMN_TAGGEDOBJECT);
                    }

                    foundColumnTagOnObjects = true;
                    if (select?.Filter?.IndexIncludes != null)
                    {
                        foreach (var wii in select.Filter.IndexIncludes.Where(include => include.TagExpression != null))
                        {
                            tags.AddRange(wii.TagExpression.Tags);
                        }
                    }

                    if (select.Filter.DataTagFilter != null)
                    {
                        tags.AddRange(select.Filter.DataTagFilter.Split(','));
                    }
                }
            }

            return tags.Distinct();
        }

        /// <summary>
        /// Picks the local table or a server view, using the 11.2 view names when the configuration
        /// asks for them. It then adds the PARENT join for child branches and the index join. The
        /// tag LEFT JOIN comes last, because catalog rows without tags must still appear in the
        /// grouped result.
        /// </summary>
        private void BuildFrom(Select select, StringBuilder sb)
        {
            sb.Append(_environment == Environment.SERVER
                    ? _configuration != null && _configuration.UseTypesFromVersion_11_2
                        ? FROM_CLAUSE_SERVER_112
                        : FROM_CLAUSE_SERVER
                    : FROM_CLAUSE_LOCAL);

            if (select.IncludeParent)
            {
                sb.Append(JOIN_PARENT_CLAUSE);
            }

            if (select.IncludeIndexes)
            {
                sb.Append(JOIN_INDEX_CLAUSE);
            }

            if (!select.IncludeTags)
            {
                return;
            }

            sb.Append(_environment == Environment.SERVER
                ? _configuration != null && _configuration.UseTypesFromVersion_11_2
                    ? JOIN_DATA_TAG_CLAUSE_SERVER_112
                    : JOIN_DATA_TAG_CLAUSE_SERVER
                : JOIN_DATA_TAG_CLAUSE_LOCAL);
        }

        /// <summary>
        /// Always writes "WHERE " followed by a parenthesized group. When no predicate was written,
        /// the trailing "WHERE ()", which is 8 characters, is cut off the end of the builder, so
        /// this relies on nothing else being appended in between.
        /// </summary>
        private void BuildWhere(Select select, StringBuilder sb, List<DatabaseQueryParameter> parameters)
        {
            var anyPreviousFilters = false;
            sb.Append(WHERE);
            if (select.IncludeIndexes)
            {
                // The deleted-index check is written outside the parentheses and sets the flag.
                // Predicates inside the group are then prefixed with AND.
                sb.Append(FILTER_BY_DELETED_INDEX).Append(AND);
                anyPreviousFilters = true;
            }
           
            BuildWhereSubClause(sb, parameters, select.Filter, select.IncludeDataTag, ref anyPreviousFilters);
            if (!anyPreviousFilters)
            {
                var wherClausEmptyFilters = $"{WHERE}{OPEN_PARENTHESIS}{CLOSE_PARENTHESIS}";
                sb.Remove(sb.Length - wherClausEmptyFilters.Length, wherClausEmptyFilters.Length);
            }

            // The trailing space separates the WHERE from the GROUP BY clause that BuildPostSelect
            // writes next, because that clause has no leading space.
            if (select.IncludeTags)
            {
                sb.Append(SPACE);
            }
        }

        /// <summary>
        /// Closes the derived table and joins the catalog back. Tag-expression conditions are
        /// written here, as a WHERE on the outer query, because only there are the pivoted tag
        /// columns of t available to compare.
        /// </summary>
        private void BuildPostSelect(Select select, StringBuilder sb, List<DatabaseQueryParameter> parameters)
        {
            if (!select.IncludeTags)
            {
                return;
            }
            sb.Append(_environment == Environment.SERVER ? _configuration != null && _configuration.UseTypesFromVersion_11_2 ? GROUPBY_CLAUSE_SERVER_112 : GROUPBY_CLAUSE_SERVER : GROUPBY_CLAUSE_LOCAL);
            if (select.Filter.IndexIncludes == null || !select.Filter.IndexIncludes.Any())
            {
                return;
            }
            sb.Append(WHERE);
            BuildTagExpressionIncludes(sb, parameters, select.Filter);
        }

        /// <summary>
        /// Chooses the predicate set by whether the filter targets an index. anyPreviousFilters is
        /// shared by reference, so each builder knows whether it must write a leading AND.
        /// </summary>
        private void BuildWhereSubClause(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, bool includeDataTag, ref bool anyPreviousFilters)
        {
            
            sb.AppendFormat(OPEN_PARENTHESIS);
            if (!filter.ContainsIndex)
            {
                BuildNormalSubClause(sb, parameters, filter, includeDataTag, ref anyPreviousFilters);
            }
            else
            {
                BuildIndexedSubClause(sb, parameters, filter, includeDataTag, ref anyPreviousFilters);
            }
            sb.AppendFormat(CLOSE_PARENTHESIS);
        }

        /// <summary>
        /// Predicates are written in a fixed order: type, ids, root, parent, name, then type
        /// includes. Each one that is present sets the shared flag for those after it.
        /// </summary>
        private void BuildNormalSubClause(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, bool includeDataTag, ref bool anyPreviousFilter)
        {
            BuildTypeFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildNonIndexedIdFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildRootFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildParentFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildNameFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildTypeIncludes(sb, parameters, filter, ref anyPreviousFilter);
        }

        /// <summary>
        /// The indexed form matches ids against the index source (i.sourceGuid) rather than against
        /// the catalog object itself.
        /// </summary>
        private void BuildIndexedSubClause(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, bool includeDataTag, ref bool anyPreviousFilter)
        {
            BuildIndexedIdFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildIndexFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildRootFilter(sb, parameters, filter, ref anyPreviousFilter);
            BuildTypeIncludes(sb, parameters, filter, ref anyPreviousFilter);
        }

        /// <summary>
        /// The type value is always bound as a VarChar parameter. The flag is set whenever a type
        /// exists, and BuildTypeIncludes also checks Type, so a single type and a list of include
        /// types are never written together.
        /// </summary>
        private void BuildTypeFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Type != null)
            {
                if (!anyPreviousFilter)
                {
                    sb.AppendFormat(FILTER_BY_TYPE, AppendParameter(parameters, SqlDbType.VarChar, filter.Type));
                }
                anyPreviousFilter = true;
            }
        }

        private void BuildRootFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Root != null)
            {
                if (anyPreviousFilter)
                {
                    sb.AppendFormat(AND);
                }
                sb.AppendFormat(FILTER_BY_ROOT, AppendParameter(parameters, SqlDbType.UniqueIdentifier, filter.Root));
                anyPreviousFilter = true;
            }
        }

        private void BuildNameFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Name != null)
            {
                if (anyPreviousFilter)
                {
                    sb.AppendFormat(AND);
                }
                sb.AppendFormat(FILTER_BY_NAME, AppendParameter(parameters, SqlDbType.VarChar, filter.Name));
                anyPreviousFilter = true;
            }
        }

        private void BuildParentFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.ParentGuids != null)
            {
                if (anyPreviousFilter)
                {
                    sb.AppendFormat(AND);
                }
                sb.AppendFormat(FILTER_BY_PARENT, string.Join(",", filter.ParentGuids.Select(g => AppendParameter(parameters, SqlDbType.UniqueIdentifier, g)).ToArray()));
                anyPreviousFilter = true;
            }
        }

        /// <summary>
        /// Matches catalog objects directly by guidObject, one UniqueIdentifier parameter per Guid.
        /// </summary>
        private void BuildNonIndexedIdFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Guids != null)
            {
                if (anyPreviousFilter)
                {
                    sb.AppendFormat(AND);
                }
                sb.AppendFormat(FILTER_BY_GUID, string.Join(",", filter.Guids.Select(g => AppendParameter(parameters, SqlDbType.UniqueIdentifier, g)).ToArray()));
                anyPreviousFilter = true;
            }
        }

        /// <summary>
        /// Writes no AND prefix, because in the indexed sub-clause it is the first predicate inside
        /// the parentheses.
        /// </summary>
        private void BuildIndexedIdFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Guids != null)
            {
                sb.AppendFormat(INDEXED_FILTER_BY_GUID, string.Join(",", filter.Guids.Select(g => AppendParameter(parameters, SqlDbType.UniqueIdentifier, g)).ToArray()));
                anyPreviousFilter = true;
            }
        }

        /// <summary>
        /// The guard is on filter.Guids, while the bound value is filter.Index, written as an index
        /// name match.
        /// </summary>
        private void BuildIndexFilter(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Guids != null)
            {
                if (anyPreviousFilter)
                {
                    sb.AppendFormat(AND);
                }
                sb.AppendFormat(FILTER_BY_INDEX, AppendParameter(parameters, SqlDbType.VarChar, filter.Index));
                anyPreviousFilter = true;
            }
        }

        private void BuildTypeIncludes(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter, ref bool anyPreviousFilter)
        {
            if (filter.Type != null || filter.IndexIncludes == null ||
                filter.IndexIncludes.Any(x => x.TagExpression != null))
            {
                return;
            }

            if (anyPreviousFilter)
            {
                sb.AppendFormat(AND);
            }
            sb.Append(OPEN_PARENTHESIS);
            for (int i = 0; i < filter.IndexIncludes.Count; i++)
            {
                WhereIndexInclude include = filter.IndexIncludes[i];
                sb.Append(OPEN_PARENTHESIS);
                sb.AppendFormat(FILTER_BY_TYPE, AppendParameter(parameters, SqlDbType.VarChar, include.Type));
                sb.Append(CLOSE_PARENTHESIS);
                if (i != filter.IndexIncludes.Count - 1)
                {
                    sb.Append(OR);
                }
            }
            sb.Append(CLOSE_PARENTHESIS);
            anyPreviousFilter = true;
        }

        /// <summary>
        /// Writes one parenthesized group per include, joined by OR. The type predicate is written
        /// only when the filter has no single Type, because otherwise the inner WHERE has already
        /// applied that type.
        /// </summary>
        private void BuildTagExpressionIncludes(StringBuilder sb, List<DatabaseQueryParameter> parameters, Where filter)
        {
            if (filter.IndexIncludes != null)
            {
                if (filter.IndexIncludes.Any(x => x.TagExpression != null))
                {
                    sb.Append(OPEN_PARENTHESIS);
                    for (int i = 0; i < filter.IndexIncludes.Count; i++)
                    {
                        WhereIndexInclude include = filter.IndexIncludes[i];
                        BuildTagExpressions(sb, parameters, include, filter.Type == null);
                        if (i != filter.IndexIncludes.Count - 1)
                        {
                            sb.Append(OR);
                        }
                    }
                    sb.Append(CLOSE_PARENTHESIS);
                }
            }
        }

        /// <summary>
        /// Uses the include's Expression as a format string whose arguments are the tag column
        /// references. For example, an Expression of "{0} = 'x'" with Tags ["Status"] becomes
        /// "t.Status = 'x'". On Oracle, the whole expression is lowercased and each tag is wrapped
        /// in LOWER(...).
        /// </summary>
        private void BuildTagExpressions(StringBuilder sb, List<DatabaseQueryParameter> parameters, WhereIndexInclude include, bool includeType)
        {
            sb.Append(OPEN_PARENTHESIS);
            if (includeType)
            {
                sb.AppendFormat(FILTER_BY_TYPE, AppendParameter(parameters, SqlDbType.VarChar, include.Type));
            }

            if (include.TagExpression != null)
            {
                if (includeType)
                {
                    sb.Append(AND);
                }
                var tags = include.TagExpression.Tags.Select(x => GetTagName(x)).ToArray();
                sb.AppendFormat(_configuration != null && _configuration.Provider == DatabaseProvider.Oracle ? include.TagExpression.Expression.ToLower() : include.TagExpression.Expression, tags);
            }
            sb.Append(CLOSE_PARENTHESIS);
        }

        private string GetTagName(string tagName)
        {
            if (_configuration != null && _configuration.Provider == DatabaseProvider.Oracle)
            {
                return string.Format("LOWER(t.{0})", tagName);
            }

            return string.Format("t.{0}", tagName);
        }

        /// <summary>
        /// isSelect true writes the aggregate pivot clause for the inner SELECT, and false writes
        /// the bare tag name for the outer SELECT. Both calls walk the tags in the same order, so
        /// the two column lists line up. Tag-expression tags come first, with each repeated across
        /// includes written once. DataTagFilter entries that are already listed are then skipped.
        /// </summary>
        private StringBuilder GetSbTags(Select select, bool isSelect)
        {
            var sbTags = new StringBuilder();
            var filterTags = new List<string>();

            if (select.Filter?.IndexIncludes != null)
            {
                foreach (var includes in select.Filter.IndexIncludes)
                {
                    if (includes.TagExpression != null)
                    {
                        var specialsTag = includes.TagExpression.Tags.Where(x => !filterTags.Contains(x)).ToList();
                        foreach (var tag in specialsTag)
                        {
                            if (isSelect)
                            {
                                // The Oracle clause receives the lowercased name to compare and
                                // the original name as the alias. The other clauses use only the
                                // first argument, so for them the second argument has no effect.
                                sbTags.Append("," + string.Format(GetTagDataClause(), (_configuration != null && _configuration.Provider == DatabaseProvider.Oracle) ? tag.ToLower() : tag, tag));
                            }
                            else
                            {
                                sbTags.Append($", {tag}");
                            }
                        }

                        filterTags.AddRange(specialsTag);
                    }
                }
            }

            if (select.Filter?.DataTagFilter == null)
            {
                return sbTags;
            }
            var tags = filterTags.Any() ? select.Filter.DataTagFilter.Split(',').Where(x => !filterTags.Contains(x)) : select.Filter.DataTagFilter.Split(',');
            foreach (var tag in tags)
            {
                if (isSelect)
                {
                    sbTags.Append("," + string.Format(GetTagDataClause(), (_configuration != null && _configuration.Provider == DatabaseProvider.Oracle) ? tag.ToLower() : tag, tag));
                }
                else
                {
                    sbTags.Append($", {tag}");
                }
            }

            return sbTags;
        }

        /// <summary>
        /// Picks the clause from the configured provider. The local clause, with NOCASE collation,
        /// is used when there is no configuration or the provider is neither SqlServer nor Oracle.
        /// </summary>
        private string GetTagDataClause()
        {
            if (_configuration != null && _configuration.Provider == DatabaseProvider.SqlServer)
            {
                return DATA_TAG_CLAUSE_SERVER_SQL;
            }

            if (_configuration != null && _configuration.Provider == DatabaseProvider.Oracle)
            {
                return DATA_TAG_CLAUSE_SERVER_ORACLE;
            }

            return DATA_TAG_CLAUSE_LOCAL;
        }

        /// <summary>
        /// Walks the Select tree depth-first. Every Select with IncludeIndexes set and a non-null
        /// Filter.Index adds its Filter.Guids to the caller's list.
        /// </summary>
        private void LocateIndexedByGuids(List<Select> selects, List<Guid> indexedBy)
        {
            foreach (Select select in selects)
            {
                if (select.IncludeIndexes && select.Filter.Index != null)
                {
                    indexedBy.AddRange(select.Filter.Guids);
                }

                if (select.Children != null)
                {
                    LocateIndexedByGuids(select.Children, indexedBy);
                }
            }
        }

    }
}
