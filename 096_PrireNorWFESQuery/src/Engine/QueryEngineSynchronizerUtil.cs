/*
 * Decides whether a query on a virtual entity can be answered from its external source alone, and
 * reshapes the query parameters and result columns for that source. HasNonVirtualizedAttribs
 * gathers the paths used by the additional where clause, filters, outputs and sort entries and
 * walks each dot-separated path through attributes and facts, stopping at the first reserved name,
 * excluded attribute or link to an entity that is neither virtual nor replicated.
 * GetExternalQueryParameters uses the same walk to keep only the parameters whose paths stay
 * virtual. AddIdParametersIfNotPresent adds key and source columns to the outputs, and
 * GetColumnNames with RenameColumns maps returned aliases back to column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;
using Prirenor.Interfaces.Entities;

namespace PrireNor.WFES.Query.Engine
{
    internal class QueryEngineSynchronizerUtil
    {
        private const string FINAL_ENT_ATTRIBUTE = "finalEnt";
        private const string ID_ATTRIBUTE = "id";
        private const string UNDERSCORE = "_";
        private const string AND = " AND ";
        /// <summary>
        /// Characters accepted inside a quoted literal besides word characters; it is spliced into
        /// the literal branch of the where-clause pattern.
        /// </summary>
        internal const string RegExValidStringChars = @"áéíóúÁÉÍÓÚñÑ@\""¿?¡!$%&\(\)\+\-\*/\.\:;,=<>#° ";
        /// <summary>
        /// Group 2 captures the bare path, such as Customer.Name from [Customer.Name] or
        /// "Customer.Name"; group 3 is the operator and group 4 the literal, where '' inside quotes
        /// is an escaped quote.
        /// </summary>
        internal const string RegExpWhereClause = @"(\[?""?([\w.]+)\]?""?) *(==|=|<>|!=|<|<=|>|>=| NOT LIKE | LIKE | is | is not ) *(''|(true|false|True|False|TRUE|FALSE){1}|null|NULL|[0-9.,]+(?:[.,]\d+)?|@\w+|'(?:[\w"+RegExValidStringChars+@"]|'{2})+')";
/// <summary>
/// One compiled instance is shared by every call, and matching is case-insensitive so LIKE, is and
/// NULL match in any case.
/// </summary>
private static readonly Regex RegExpWhere = new Regex(RegExpWhereClause, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// All members are static, so instances are never created.
        /// </summary>
        private QueryEngineSynchronizerUtil() { }

        public static bool HasNonVirtualizedAttribs(CEntity rootEntity, EntityQueryParameters queryParameters)
        {
            var parameterXpaths = new List<string>();
            // Paths from the where clause go in first and are deduplicated together with the
            // filter, output and sort paths, so each distinct path is walked once.
            VerifyAdditionaWhereClause(parameterXpaths, queryParameters.AditionalWhereClause);
            queryParameters.Filters.ForEach(filter => AddDistinctValueToList(parameterXpaths, filter.XPath));
            queryParameters.OutputXPaths.ForEach(output => AddDistinctValueToList(parameterXpaths, output.XPath));
            queryParameters.SortedXPaths.ForEach(sorted => AddDistinctValueToList(parameterXpaths, sorted.Xpath));

            // Returns true at the first path that leaves the virtual entities; false also covers a
            // query with no paths at all.
            foreach (var xpath in parameterXpaths)
            {
                if (XPathContainsNonVirtualizedAttrib(rootEntity, xpath))
                    return true;
            }

            return false;
        }

        private static void VerifyAdditionaWhereClause(List<string> parameterXpaths, string aditionalWhereClause)
        {
            if (string.IsNullOrEmpty(aditionalWhereClause)) return;

            foreach (var match in RegExpWhere.Matches(aditionalWhereClause))
            {
                // A match counts only if the text before it holds an even number of single quotes
                // (Split then gives an odd count), so a name-like match inside a string literal is
                // skipped. Example: in "Name = 'it''s' AND Age > 3" the text before Age has four
                // quotes, giving five pieces, so Age is kept.
                if (aditionalWhereClause.Substring(0, ((Match) match).Index).Split('\'').Length % 2 == 1)
                {
                    string xpath = ((Match) match).Groups[2].Captures[0].Value;
                    AddDistinctValueToList(parameterXpaths, xpath);
                }
            }
        }

        /// <summary>
        /// Only virtual roots are changed. The returned list holds just the injected entries, which
        /// are the same objects added to queryParameters.OutputXPaths, so the caller can tell them
        /// apart from the requested outputs.
        /// </summary>
        public static List<OutputInfo> AddIdParametersIfNotPresent(CEntity rootEntity, EntityQueryParameters queryParameters)
        {
            List<OutputInfo> addedIdParameters = new List<OutputInfo>();
            if (rootEntity.IsVirtual)
            {
                // The check for "id" ignores case, but the later duplicate checks compare paths
                // exactly.
                if (!queryParameters.OutputXPaths.Exists(x => string.Compare(x.XPath, ID_ATTRIBUTE, true) == 0))
                {
                    foreach (CAttribute bizKeyAttribute in rootEntity.BizKeyAttributes)
                    {
                        AddDistinctOutputInfoParameterToLists(queryParameters.OutputXPaths, addedIdParameters, bizKeyAttribute.Name);
                    }
                    AddDistinctOutputInfoParameterToLists(queryParameters.OutputXPaths, addedIdParameters, rootEntity.SurrogateKey);
                }

                // Every plain attribute (IdRelatedEntity <= 0) that is not excluded from the
                // external source is also added, even when an id output was present.
                foreach (CAttribute attribute in rootEntity.Attributes.Values)
                {
                    if (!attribute.ExcludeFromExternalSource && attribute.IdRelatedEntity <= 0)
                    {
                        AddDistinctOutputInfoParameterToLists(queryParameters.OutputXPaths, addedIdParameters, attribute.Name);
                    }
                }
            }
            return addedIdParameters;
        }

        /// <summary>
        /// Builds unquoted column name to alias, taking ColumnRelation outputs only when their
        /// column belongs to the root entity's table, plus every BusinessKeyRelation column. The
        /// first alias seen for a name wins.
        /// </summary>
        public static Dictionary<string, string> GetColumnNames(CEntity rootEntity, List<QueryMDParameter> parameters, EEntityDestinationType entityDestType)
        {
            var columns = new Dictionary<string, string>();

            foreach (var parameter in parameters)
            {
                var simpleRelation = parameter.OutRelation as ColumnRelation;
                if (simpleRelation != null && simpleRelation.Column.ParentTable != null &&
                    simpleRelation.Column.ParentTable.IdEntity == rootEntity.Id)
                    AddColumnIfNotPresent(columns, rootEntity.ExternalSourceProperties.UnquoteDBName(simpleRelation.Column.ColumnName), simpleRelation.Column.ColumnAlias);

                var businessKeyRelation = parameter.OutRelation as BusinessKeyRelation;
                if (businessKeyRelation != null)
                    businessKeyRelation.BusinessKey.ForEach(businessKey =>
                                                            AddColumnIfNotPresent(columns, rootEntity.ExternalSourceProperties.UnquoteDBName(businessKey.ColumnName),
                                                                                  businessKey.ColumnAlias));
            }

            if (entityDestType == EEntityDestinationType.External)
                AddBizKeyAttributesIfNotPresent(columns, rootEntity);
            else
                AddColumnIfNotPresent(columns, rootEntity.SurrogateKey, rootEntity.Name + UNDERSCORE + rootEntity.SurrogateKey);

            return columns;
        }

        /// <summary>
        /// Renames each DataTable column from its alias to the mapped name; aliases not present in
        /// the table are skipped.
        /// </summary>
        public static void RenameColumns(Dictionary<string, string> columns, DataTable dtData)
        {
            foreach (var column in columns)
            {
                if (dtData.Columns.Contains(column.Value))
                {
                    dtData.Columns[column.Value].ColumnName = column.Key;
                }
            }
        }

        public static EntityQueryParameters GetExternalQueryParameters(CEntity rootEntity, EntityQueryParameters queryParameters)
        {
            // The clone starts with empty lists, and the loops below copy back only the parameters
            // whose paths stay virtual, sharing the same parameter objects.
            EntityQueryParameters externalQueryParams = CloneQueryparameters(queryParameters);

            queryParameters.Filters.ForEach(filter => AddExternalParameterToList(externalQueryParams.Filters, rootEntity, filter, filter.XPath));
            queryParameters.OutputXPaths.ForEach(output => AddExternalParameterToList(externalQueryParams.OutputXPaths, rootEntity, output, output.XPath));
            queryParameters.SortedXPaths.ForEach(sorted => AddExternalParameterToList(externalQueryParams.SortedXPaths, rootEntity, sorted, sorted.Xpath));
            return externalQueryParams;
        }

        public static QueryFilterReturn CreateFilter(IQueryFilterParser queryFilterParser, IEntityResolver entityResolver, EntityQueryParameters queryParameters, QueryMetadata metadata)
        {
            QueryFilterReturn queryFilterReturn = queryFilterParser.ParseFilter(entityResolver, queryParameters.AditionalWhereClause, metadata, 0);

            if (ShouldAddExternalFilter(entityResolver, queryParameters))
            {
                // AND is inserted only when the parsed filter is non-empty: an empty filter with
                // external filter X gives X, while "A = 1" gives "A = 1 AND X".
                string and = string.IsNullOrEmpty(queryFilterReturn.Filter) ? string.Empty : AND;
                queryFilterReturn.Filter += and + queryParameters.ExternalFilter;
            }

            return queryFilterReturn;
        }

        private static bool ShouldAddExternalFilter(IEntityResolver entityResolver, EntityQueryParameters queryParameters)
        {
            return EEntityDestinationType.External.Equals(entityResolver.GetEntityDestinationType()) && !string.IsNullOrEmpty(queryParameters.ExternalFilter);
        }

        private static void AddDistinctValueToList(List<string> list, string value)
        {
            if (!list.Contains(value))
            {
                list.Add(value);
            }
        }

        /// <summary>
        /// A reserved name sets the result to true. An attribute may move the walk into its related
        /// entity, while a fact is checked against its right entity without moving. A segment that
        /// is none of these leaves the result false and the walk goes on. Example: Customer.City,
        /// where Customer links to a virtual entity, moves the walk there and then checks City.
        /// </summary>
        private static bool XPathContainsNonVirtualizedAttrib(CEntity rootEntity, string xPath)
        {
            bool hasNonVirtualized = false;
            var baseEntity = rootEntity;
            var xpath = xPath.Split('.');
            foreach (var parameterValue in xpath)
            {
                if (IsReservedAttribute(baseEntity, parameterValue))
                    hasNonVirtualized = true;
                else if (baseEntity.Attributes.Contains(parameterValue))
                    hasNonVirtualized = IsNonVirtualizedAttribute(ref baseEntity, parameterValue);
                else if (baseEntity.Facts.Contains(parameterValue))
                    hasNonVirtualized = IsNonVirtualizedFact(baseEntity, parameterValue);

                if (hasNonVirtualized)
                    break;
            }

            return hasNonVirtualized;
        }

        private static void AddDistinctOutputInfoParameterToLists(List<OutputInfo> outputXPaths, List<OutputInfo> addedIdParameters, string parameter)
        {
            // Matching is exact and case-sensitive, so an output that differs from the new path
            // only in case does not stop the path from being added.
            if (!outputXPaths.Exists(x => x.XPath == parameter))
            {
                var outputInfo = new OutputInfo { XPath = parameter };
                outputXPaths.Add(outputInfo);
                addedIdParameters.Add(outputInfo);
            }
        }

        private static void AddColumnIfNotPresent(Dictionary<string, string> columns, string columnName, string columnAlias)
        {
            // The first mapping for a column name is kept and later aliases are ignored.
            if (!columns.ContainsKey(columnName))
            {
                columns.Add(columnName, columnAlias);
            }
        }

        private static void AddBizKeyAttributesIfNotPresent(Dictionary<string, string> columns, CEntity rootEntity)
        {
            // Alias is EntityName_Attribute, matching the surrogate-key form used for non-external
            // destinations.
            foreach (var bizKeyAttribute in rootEntity.BizKeyAttributes)
            {
                AddColumnIfNotPresent(columns, bizKeyAttribute.Name, rootEntity.Name + UNDERSCORE + bizKeyAttribute.Name);
            }
        }

        private static EntityQueryParameters CloneQueryparameters(EntityQueryParameters queryParameters)
        {
            // Scalar settings are copied as they are; only the three parameter lists are left
            // empty for the caller to fill selectively.
            return new EntityQueryParameters
            {
                Filters = new List<QueryParameter>(),
                OutputXPaths = new List<OutputInfo>(),
                SortedXPaths = new List<QuerySortInfo>(),
                AditionalWhereClause = queryParameters.AditionalWhereClause,
                AllowAllResults = queryParameters.AllowAllResults,
                CultureInformation = queryParameters.CultureInformation,
                CultureInformationIn = queryParameters.CultureInformationIn,
                MaxRowsAllowed = queryParameters.MaxRowsAllowed,
                PageSize = queryParameters.PageSize,
                RootEntity = queryParameters.RootEntity,
                ShowDisabledInstances = queryParameters.ShowDisabledInstances,
                TranslateDiacriticsOnQuery = queryParameters.TranslateDiacriticsOnQuery,
                ExternalFilter = queryParameters.ExternalFilter,
                CurrentPage = queryParameters.CurrentPage,
                OnlyLocalInstances = queryParameters.OnlyLocalInstances,
            };
        }

        private static void AddExternalParameterToList<T>(List<T> list, CEntity rootEntity, T parameter, string parameterValue)
        {
            if (!XPathContainsNonVirtualizedAttrib(rootEntity, parameterValue))
            {
                list.Add(parameter);
            }
        }

        /// <summary>
        /// Called with the entity reached so far in the walk, which after a relation is not the
        /// root.
        /// </summary>
        private static bool IsReservedAttribute(CEntity rootEntity, string parameterValue)
        {
            // If the parameter has the final attribute, it will request the variable to the final table that is allways in database.
            // Return true to stop the search and made it usefull.
            if (FINAL_ENT_ATTRIBUTE.Equals(parameterValue, StringComparison.InvariantCultureIgnoreCase))
                return true;

            // Shadow Entities came with its own attributes. So it has to checked they are reserved attributes.
            if (rootEntity.Type == EntityType.Shadow &&
                (parameterValue == "associatedUser" || parameterValue == rootEntity.DisabledColumnName))
            {
                return true;
            }
            return false;
        }

        private static bool IsNonVirtualizedAttribute(ref CEntity baseEntity, string xpath)
        {
            // The indexer is reached only after the caller has confirmed that the attribute
            // exists.
            CAttribute attribute = baseEntity.Attributes[xpath];
            if (attribute.ExcludeFromExternalSource)
            {
                return true;
            }

            // A positive IdRelatedEntity marks a relation. Through the ref parameter, a virtual or
            // replicated target becomes the entity that the next path segment is resolved against.
            if (attribute.IdRelatedEntity > 0)
            {
                if (!attribute.RelatedEntity.IsVirtualOrReplicated)
                {
                    return true;
                }
                baseEntity = attribute.RelatedEntity;
            }

            return false;
        }

        private static bool IsNonVirtualizedFact(CEntity baseEntity, string xpath)
        {
            // A fact stays virtual only when the entity on its right side is virtual or
            // replicated.
            return !baseEntity.Facts[xpath].RightEntity.IsVirtualOrReplicated;
        }
    }
}
