/*
 * Runs query-form searches over cases or entities through the query facade and turns the returned
 * DataSet into a paged grid response made of header cells and a two-dimensional array of row
 * cells. A search first normalises the caller's parameter list, builds a case or entity query
 * definition from it, applies paging and option flags, executes the query, and then either pages
 * the rows locally or relies on the engine's own count. Case searches drop rows that belong to a
 * plan or an ad hoc process. They do this either by pushing two null-check parameters into the
 * query or, when PRF_DisableQECasesPagination is on, by filtering the rows afterwards. Several
 * steps change the caller's ParameterVo objects and list in place (values, xpaths, Included flags
 * and added parameters), so a list should not be reused across searches. A separate GetQueryResult
 * path builds entity queries directly and can compute filter ranges and value lists from the
 * results.
 */
namespace PrireNor.UI.WFBiz.QueryForm
{
    using PrireNor.Authentication;
    using PrireNor.BL;
    using PrireNor.Cache;
    using PrireNor.Commons;
    using PrireNor.Configuration;
    using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.Defs.QueryEngine;
    using PrireNor.EntityManager;
    using PrireNor.Log;
    using PrireNor.PAL;
    using PrireNor.PAL.Util;
    using PrireNor.PAL.XPath;
    using PrireNor.UI.Util;
    using PrireNor.WFES;
    using PrireNor.WFES.Query;
    using PrireNor.WFES.Query.Facade;
    using PrireNor.Web.Interfaces.Forms.Model;
    using PrireNor.Web.Interfaces.Forms.QueryForms;
    using PrireNor.Web.Interfaces.QueryEngine;
    using PrireNor.Web.Interfaces.QueryEngine.Model;
    using PrireNor.Web.Interfaces.QueryEngine.Result;
    using Prirenor.BusinessEntities.Entities;
    using Prirenor.DA.Defs;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.Injection.Attributes;
    using Prirenor.Interfaces.Templates.Model;
    using Prirenor.Metadata;
    using Prirenor.MD.Services.Entities;
    using Prirenor.Settings;
    using Prirenor.UtilCommon.JSON;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using Prirenor.MD.BusinessEntities.Security;
    using ConfigurationManager = System.Configuration.ConfigurationManager;
    using Attribute = Prirenor.BusinessEntities.Entities.Attribute;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal partial class QueryFormsManager : IQueryFormsManager
    {
        #region Variables

        /// <summary>
        /// Collaborators injected by the constructor; apart from the attribute cache below, the
        /// manager holds no other state between calls.
        /// </summary>
        private readonly IQueryFacade _queryFacade;
        private readonly PrireNor.Defs.IBLAuthorization _authorization;
        private readonly IEntityServices _entityServices;
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IQueryFormsUtil _util;

        /// <summary>
        /// Parameter xpaths with special handling in case searches: a case-state or task-state
        /// parameter has its value normalised to an enum member name, and the case-number xpath is
        /// used for the descending sort added under GroupByCaseNumber.
        /// </summary>
        private const string CASE_STATE_XPATH = "@Metadata.Cases.CaseState";
        private const string CASE_RADNUMBER_XPATH = "@Metadata.Cases.CaseNumber";
        private const string TASK_STATE_XPATH = "@Metadata.Task.TaskState";
        /// <summary>
        /// These names are used both as result column names, checked against DBNull to drop plan
        /// and ad hoc rows, and as parameter xpaths, where a Nullable parameter turns on AvoidPlans
        /// or AvoidLiveProcesses instead of adding a condition.
        /// </summary>
        private const string GUIDPLAN_XPATH = "GUIDPLAN";
        private const string GUIDADHOCPROCESS_XPATH = "GUIDADHOCPROCESS";

        /// <summary>
        /// Caches attribute lookups per entity guid plus xpath, so building filters does not call
        /// the entity services again for the same filter column.
        /// </summary>
        private readonly GlobalCachedObjectHelper<Attribute> _attributeCacheManager = new GlobalCachedObjectHelper<Attribute>();

        #endregion

        #region Constructor

        public QueryFormsManager(PrireNor.Defs.IBLAuthorization authorization, IQueryFacade queryFacade, IEntityServices entityServices, IResourceCatalog resourceCatalog, IQueryFormsUtil util)
        {
            _authorization = authorization;
            _queryFacade = queryFacade;
            _util = util;
            _entityServices = entityServices;
            _resourceCatalog = resourceCatalog;
        }

        #endregion

        #region Methods

        public QueryFormResponse Search(Guid queryFormGuid, int pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults, bool showDisabledInstances = false)
        {
            return this.Search(queryFormGuid, pageSize, pageNumber, entityGuid, queryType, includeAllUsers, parameterList, credential, onlyLocalResults, false, showDisabledInstances);
        }

        /// <summary>
        /// Dispatches by queryType, treating anything other than ENTITIES as cases. It then
        /// attaches the query form's permissions for the credential and lets the util resolve
        /// system header cells in the response header using the same parameter list.
        /// </summary>
        public QueryFormResponse Search(Guid queryFormGuid, int pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults, bool includeRecompileOption, bool showDisabledInstances = false)
        {
            var queryResults = new QueryFormResponse();

            if (queryType == EQueryClass.ENTITIES)
            {
                queryResults = this.SearchEntities(pageSize, pageNumber, entityGuid, parameterList, credential, onlyLocalResults, includeRecompileOption, showDisabledInstances);
            }
            else
            {
                queryResults = this.SearchCases(pageSize, pageNumber, entityGuid, includeAllUsers, parameterList, credential, includeRecompileOption, showDisabledInstances);
            }

            queryResults.Permissions = _authorization.GetQueryFormPermissions(credential, queryFormGuid);

            _util.ResolveQueryFormSystemHeader(queryFormGuid, parameterList, queryResults.Header);

            return queryResults;
        }

        /// <summary>
        /// Unpaged variant: a page size of 0 leaves the definition's default in place and, since 0
        /// is not positive, no local paging follows; page 1 is requested. With seven arguments the
        /// cases call binds to the shorter SearchCases overload, so its final false is
        /// showDisabledInstances.
        /// </summary>
        public QueryFormResponse Search(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential)
        {
            var queryResults = new QueryFormResponse();

            if (queryType == EQueryClass.ENTITIES)
            {
                queryResults = this.SearchEntities(0, 1, entityGuid, parameterList, credential, false);
            }
            else
            {
                queryResults = this.SearchCases(0, 1, entityGuid, includeAllUsers, parameterList, credential, false);
            }

            return queryResults;
        }

        /// <summary>
        /// Return search results page
        /// </summary>
        /// <param name="entityGuid"></param>
        /// <param name="queryType"></param>
        /// <param name="includeAllUsers"></param>
        /// <param name="parameterList"></param>
        /// <param name="credential"></param>
        /// <returns></returns>
        public QueryFormResponse SearchExcel(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential)
        {
            var queryResults = new QueryFormResponse();

            // A page size of -1 is non-zero, so GetQueryResult writes -1 into the query
            // configuration. Because -1 is not positive, no local paging follows, and the entity
            // search also passes showDisabledInstances true.
            if (queryType == EQueryClass.ENTITIES)
            {
                queryResults = this.SearchEntities(-1, 1, entityGuid, parameterList, credential, false, false, true);
            }
            else
            {
                // Seven arguments bind to the shorter SearchCases overload, so this true is
                // showDisabledInstances, not includeRecompileOption.
                queryResults = this.SearchCases(-1, 1, entityGuid, includeAllUsers, parameterList, credential, true);
            }

            return queryResults;
        }

        /// <summary>
        /// Zero page size and page number keep the definition's defaults; callers receive the raw
        /// handler, not a shaped QueryFormResponse.
        /// </summary>
        public QueryResultsHandler GetQueryResult(Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential)
        {
            return this.GetQueryResult(0, 0, entityGuid, queryType, includeAllUsers, parameterList, credential, false);
        }

        public QueryResultsHandler GetQueryResult(int pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults)
        {
            return this.GetQueryResult(pageSize, pageNumber, entityGuid, queryType, includeAllUsers, parameterList, credential, onlyLocalResults, false);
        }

        public QueryResultsHandler GetQueryResult(int pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, bool includeAllUsers, List<ParameterVo> parameterList, ICredential credential, bool onlyLocalResults, bool includeRecompileOption, bool showDisabledInstances = false, bool? onlyForOData = false)
        {
            // Runs before the definitions are built so that JSON-object values reach the query as
            // plain ids.
            ExtractIdIfParameterValueIsJson(ref parameterList);

            QueryDefinition query = null;

            // CASES gets a case definition; every other query class is built as an entity
            // definition, which throws when the parameter list is null or empty.
            if (queryType == EQueryClass.CASES)
            {
                query = this.ProcessCasesQueryDefinition(entityGuid, includeAllUsers, parameterList, credential.UserId);
            }
            else
            {
                query = this.ProcessEntityQueryDefinition(entityGuid, parameterList);
            }

            // Zero keeps the definition's own page size; any other value, including -1 from
            // SearchExcel, is written through.
            if (pageSize != 0)
            {
                query.Configuration.PageSize = pageSize;
            }

            // A page number of zero or below keeps the definition's default page.
            if (pageNumber > 0)
            {
                query.Configuration.Page = pageNumber;
            }

            // Only true is written, so a false argument leaves whatever the definition already
            // holds.
            if (includeRecompileOption)
            {
                query.Configuration.includeRecompileOption = includeRecompileOption;
            }

            // These flags are overwritten on every call, and external-source-only filtering is
            // always turned off; onlyForOData is read through .Value, so callers pass a non-null
            // value.
            query.Configuration.OnlyLocalInstances = onlyLocalResults;
            query.Configuration.OnlyInstancesFoundInExtSource = false;
            query.Configuration.ShowDisabledInstances = showDisabledInstances;
            query.Configuration.OnlyForOData = onlyForOData.Value;
            query.Configuration.IsQueryForm = true;

            // Both query classes run with the invariant culture and no second culture, unlike the
            // filter path below, which also passes the current culture.
            var results = _queryFacade.ExecuteQuery(queryType, query, credential, CultureInformation.InvariantCulture(), null);

            if (queryType == EQueryClass.ENTITIES)
            {
                // Only entity results get localized column headers, taken from the first table of
                // the result DataSet.
                this.AddLocallizationToQueryResult(entityGuid, results.Data.Tables[0]);
            }

            return results;
        }

        /// <summary>
        /// Rewrites the COLUMNHEADER extended property of each column whose ATTRIBPATH resolves to
        /// an attribute of the entity, using the attribute's localized DisplayName with the column
        /// name as fallback. A column without ATTRIBPATH is looked up with an empty path, and
        /// columns that resolve to no attribute keep their header.
        /// </summary>
        private void AddLocallizationToQueryResult(Guid entityGuid, DataTable dtResult)
        {
            var entity = CEntityManager.GetEntity(entityGuid);

            foreach (DataColumn col in dtResult.Columns)
            {
                string attribPath = col.ExtendedProperties["ATTRIBPATH"] != null ? col.ExtendedProperties["ATTRIBPATH"].ToString() : "";
                var attribute = BACEntityManagerUtil.GetEMAttXPath(entity, attribPath);
                if (attribute != null)
                {
                    string loc = _resourceCatalog.GetStringMetadata(attribute.GuidAttrib, "DisplayName", col.ColumnName);
                    col.ExtendedProperties["COLUMNHEADER"] = loc;
                }
            }

        }

        /// <summary>
        /// Appends the GUIDPLAN and GUIDADHOCPROCESS Nullable parameters to the caller's list
        /// before running a case query, so two calls with one list add them twice. When the
        /// definition is processed, these two only switch on AvoidPlans and AvoidLiveProcesses.
        /// onlyLocalResults is always false here.
        /// </summary>
        public QueryResultsHandler SearchCasesWithAvoidPlanAndLiveProcesses(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, ICredential credential, bool includeRecompileOption, bool showDisabledInstances = false, bool? onlyForOData = false)
        {
            parameters.Add(this.CreateAvoidPlanParameter());

            parameters.Add(this.CreateAvoidLiveProcessesParameter());

            return this.GetQueryResult(pageSize, pageNumber, entityGuid, EQueryClass.CASES, includeAllUsers, parameters, credential, false, includeRecompileOption, showDisabledInstances, onlyForOData);
        }

        /// <summary>
        /// Entity query path with optional filter calculation. It fills the definition through
        /// BuildParameters rather than ProcessParameterAndAddToDefinition, so xpaths are not
        /// translated and business-key values go through the JSON check instead. pageSize is
        /// written as given, null included. The definition is always an entity one, whatever
        /// queryType is passed to the facade.
        /// </summary>
        public QueryResultsHandler GetQueryResult(int? pageSize, int pageNumber, Guid entityGuid, EQueryClass queryType, List<ParameterVo> parameters, ICredential credential, bool calculateFilters, bool showDisabledInstances, bool onlyLocalResults)
        {
            var query = new EntityQueryDefinition(_util.GetEntityIdFromGuid(entityGuid));
            query.Configuration.Page = pageNumber;
            query.Configuration.PageSize = pageSize;
            query.Configuration.ShowDisabledInstances = showDisabledInstances;
            query.Configuration.OnlyLocalInstances = onlyLocalResults;
            BuildParameters(query, parameters);

            var results = _queryFacade.ExecuteQuery(queryType, query, credential, CultureInformation.CurrentCulture(), CultureInformation.InvariantCulture());

            // The filter limit comes from the mySearchesMaxRecords app setting and defaults to
            // 1000; a setting that is not an integer makes Convert.ToInt32 throw.
            results.MaxRecordsForFilters = ConfigurationManager.AppSettings["mySearchesMaxRecords"] != null ? Convert.ToInt32(ConfigurationManager.AppSettings["mySearchesMaxRecords"]) : 1000;

            // Filters are computed only when requested and the total count is within the limit.
            // For example, 1500 results against the default 1000 give an empty filter list even
            // when calculateFilters is true.
            if (results.Count <= results.MaxRecordsForFilters && calculateFilters)
            {
                results.Filters = this.GetFilters(entityGuid, parameters, results);
            }
            else
            {
                results.Filters = new PrireNor.Defs.QueryEngine.FilterVO[0].ToList();
            }

            return results;
        }

        /// <summary>
        /// Fills a definition in three passes. Output columns come first: id and finalEnt, then
        /// every Included parameter. Conditions follow for every IncludeInCondition parameter,
        /// chosen by SearchType, and sorts last for every parameter with an order. A single
        /// parameter can take part in all three passes.
        /// </summary>
        private static void BuildParameters(QueryDefinition queryDefinition, List<ParameterVo> parameters)
        {
            queryDefinition.AddOutputXPaths("id");
            queryDefinition.AddOutputXPaths("finalEnt");

            var outputParameters = parameters.Where(p => p.Included);
            foreach (var parameter in outputParameters)
            {
                queryDefinition.AddOutputXPaths(parameter.Xpath);
            }

            var entitySearchParameters = parameters.Where(p => p.IncludeInCondition);
            foreach (var parameter in entitySearchParameters)
            {
                switch (parameter.SearchType)
                {
                    case ComparisonType.Approx:
                        queryDefinition.AddApproxSearchParameter(parameter.Xpath, parameter.Value, true);
                        break;

                    case ComparisonType.From:
                        queryDefinition.AddBetweenParameterFrom(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.To:
                        queryDefinition.AddBetweenParameterTo(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.Exact:
                        // Exact values go through the business-key check, which can unwrap a
                        // one-element array string and turn encoded business-key JSON into its
                        // value. Otherwise the string form is used, so a null value becomes an
                        // empty string.
                        object onlyValue = VerifyAndExtractIfExistsBusinessKeyJSONValue(Convert.ToString(parameter.Value));
                        queryDefinition.AddExactSearchParameter(parameter.Xpath, onlyValue);
                        break;

                    case ComparisonType.Range:
                        // The value must be a JSON object with min and max; for example
                        // {"min":"10","max":"20"} adds From 10 and To 20 on the same xpath. JSON
                        // that is not an object adds nothing.
                        var values = JsonConvert.DeserializeObject(parameter.Value.ToString()) as JObject;
                        if (values != null)
                        {
                            queryDefinition.AddBetweenParameterFrom(parameter.Xpath, values["min"].Value<string>());
                            queryDefinition.AddBetweenParameterTo(parameter.Xpath, values["max"].Value<string>());
                        }
                        break;

                    case ComparisonType.Nullable:
                        // Null checks carry no value, so null is passed as the value argument.
                        queryDefinition.AddIsNullSearchParameter(parameter.Xpath, null);
                        break;

                    case ComparisonType.NotNullable:
                        queryDefinition.AddIsNotNullSearchParameter(parameter.Xpath, null);
                        break;
                }
            }

            var sortParameters = parameters.Where(p => p.OrderType != OrderDirection.None);
            foreach (var parameter in sortParameters)
            {
                // Asc sorts ascending; every other non-None direction sorts descending. Columns
                // are added in parameter order.
                queryDefinition.AddSortByColumn(parameter.Xpath, parameter.OrderType == OrderDirection.Asc);
            }
        }

        /// <summary>
        /// Returns the business-key value when the string, or the single quoted element of a CRLF
        /// array string, passes IsBusinessKeyJSON. In every other case the input string comes back
        /// unchanged, including an array whose element is not a business key.
        /// </summary>
        private static object VerifyAndExtractIfExistsBusinessKeyJSONValue(string value)
        {
            if (IsStringArray(value))
            {
                string onlyValue = RemoveBrackesAndGetValue(value);

                if (IsBusinessKeyJSON(onlyValue))
                {
                    return ExtractBusinesKeyValue(onlyValue);
                }
            }
            else
            {
                if (IsBusinessKeyJSON(value))
                {
                    return ExtractBusinesKeyValue(value);
                }
            }

            return value;
        }

        /// <summary>
        /// A parameter whose value is a JSON object with an "id" (a selected item sent by the
        /// portal) is given that id as its value; other values are left as they are.
        /// </summary>
        private static void ExtractIdIfParameterValueIsJson(ref List<ParameterVo> parameterList)
        {
            if (parameterList == null)
            {
                return;
            }

            foreach (var parameter in parameterList)
            {
                // Only string values are considered, trimmed before the brace check. The id key
                // matches case-insensitively, and a JSON null id sets the value to null.
                string value = (parameter.Value as string)?.Trim();
                if (value != null && value.StartsWith("{") && value.EndsWith("}"))
                {
                    // Text that starts and ends with braces but is not valid JSON makes
                    // DeserializeObject throw.
                    var json = JsonConvert.DeserializeObject(value) as JObject;
                    JToken id;
                    if (json != null && json.TryGetValue("id", StringComparison.OrdinalIgnoreCase, out id))
                    {
                        parameter.Value = id.Type == JTokenType.Null ? null : id.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Recognises only an array serialized with a CRLF right after the opening bracket and
        /// another right before the closing one.
        /// </summary>
        private static bool IsStringArray(string value)
        {
            return value != null && value.IndexOf("[\r\n") == 0 && value.EndsWith("\r\n]");
        }

        /// <summary>
        /// Takes the text between the first and last double quote when the first quote is at index
        /// 5, which matches the CRLF array layout with two characters of indentation. For "[\r\n
        /// \"abc\"\r\n]" the first quote is at 5, so abc is returned; any other layout returns the
        /// input untouched.
        /// </summary>
        private static string RemoveBrackesAndGetValue(string value)
        {
            if (value.IndexOf("\"") == 5)
            {
                return value.Substring(value.IndexOf("\"") + 1, value.LastIndexOf("\"") - value.IndexOf("\"") - 1);
            }

            return value;
        }

        /// <summary>
        /// Checks only the prefix: the string must start with %7B, and a null string never counts
        /// as a business key.
        /// </summary>
        private static bool IsBusinessKeyJSON(string onlyValue)
        {
            return onlyValue != null && onlyValue.IndexOf("%7B") == 0;
        }

        /// <summary>
        /// Unescapes the percent-encoded text and has a FormatUtil, built with null arguments for
        /// this call only, parse it as business-key JSON.
        /// </summary>
        private static object ExtractBusinesKeyValue(string jsonValue)
        {
            var formatUtil = new PrireNor.Render.JQuery.View.FormatUtil(null, null);
            return formatUtil.ProcessJSONBusinessKeyValue(Uri.UnescapeDataString(jsonValue));
        }

        /// <summary>
        /// Builds one FilterVO for each parameter flagged RequiredFilterData, in parameter order.
        /// The display text is the last dot-separated segment of the localized name, or of the
        /// xpath when no attribute is found: an xpath Case.Customer.Name with no attribute gives
        /// Name. The index is passed on because grid-combo filters read the following parameter.
        /// </summary>
        private List<FilterVO> GetFilters(Guid guidEntity, IEnumerable<ParameterVo> parameters, QueryResultsHandler handler)
        {
            List<FilterVO> filters = new List<FilterVO>();
            var parameterVo = parameters as ParameterVo[] ?? parameters.ToArray();
            for (int i = 0; i < parameterVo.Count(); i++)
            {
                if (parameterVo[i].RequiredFilterData)
                {
                    var attribute = this.GetAttribute(guidEntity, parameterVo[i].Xpath);
                    var localizations = this.GetLocalizations(attribute, parameterVo[i].Xpath).Split('.');
                    FilterVO filterData = new FilterVO
                    {
                        Type = parameterVo[i].ElementType.ToString(),
                        SubType =
                            (parameterVo[i].ElementSubType != EDataType.None) ?
                            parameterVo[i].ElementSubType.ToString() :
                            null,
                        Attribute = parameterVo[i].Xpath,
                        Display = localizations != null ? localizations[localizations.Length - 1] : null,
                        Data = this.GetFilterData(parameterVo, i, handler, attribute)
                    };
                    filters.Add(filterData);
                }
            }

            return filters;
        }

        /// <summary>
        /// Finds the result column for the parameter's xpath; SingleOrDefault throws if two columns
        /// share it. For a grid combo with no column of its own whose attribute points to a related
        /// entity with a display attribute, it uses the column of the parameter whose xpath is this
        /// xpath plus a dot and that display attribute.
        /// </summary>
        private FilterDataVO GetFilterData(ParameterVo[] parameterVo, int index, QueryResultsHandler handler, Attribute attribute)
        {
            var columns = handler.QueryColumns.SingleOrDefault(p => p.Xpath == parameterVo[index].Xpath);
            if (columns == null && parameterVo[index].ElementType == EElementType.GridComboBox && attribute != null && attribute.IdRelatedEntity > 0)
            {
                var rootEntity = this._util.GetEntity(attribute.IdRelatedEntity.Value) as CEntity;
                if (rootEntity != null && !string.IsNullOrEmpty(rootEntity.DisplayAttrib))
                {
                    columns = handler.QueryColumns.SingleOrDefault(p =>
                    {
                        var displayParameter = parameterVo.FirstOrDefault(parameter => parameter.Xpath == parameterVo[index].Xpath + "." + rootEntity.DisplayAttrib);
                        return displayParameter != null && p.Xpath == displayParameter.Xpath;
                    });
                }
            }

            FilterDataVO data = new FilterDataVO();
            // The filter data stays empty when there is no DataSet, the first table has no rows,
            // or no column was found.
            if (handler.Data != null && handler.Data.Tables[0].Rows.Count > 0 && columns != null)
            {
                switch (parameterVo[index].ElementType)
                {
                    case EElementType.Datetime:
                        // Null cells are skipped; if every cell is null, DefaultIfEmpty yields
                        // DateTime.MinValue, so Min and Max both print that value. Both bounds use
                        // the invariant culture.
                        IEnumerable<DateTime> dates = handler.Data.Tables[0].AsEnumerable().Where(row => row[columns.ColumnName] != DBNull.Value).Select(row => row.Field<DateTime>(columns.ColumnName)).DefaultIfEmpty();
                        data.Min = dates.Min().ToString(CultureInfo.InvariantCulture);
                        data.Max = dates.Max().ToString(CultureInfo.InvariantCulture);
                        break;
                    case EElementType.Text:
                    case EElementType.Number:
                        IEnumerable<double> numerics = handler.Data.Tables[0].AsEnumerable().Where(row => row[columns.ColumnName] != DBNull.Value).Select(row => Convert.ToDouble(row[columns.ColumnName])).DefaultIfEmpty();
                        data.Min = numerics.Min().ToString(CultureInfo.InvariantCulture);
                        data.Max = numerics.Max().ToString(CultureInfo.InvariantCulture);
                        break;
                    case EElementType.Dropdown:
                        // Distinct raw cell values become the dropdown entries, and DBNull maps to
                        // the id Null with the localized undefined label for the current UI
                        // culture. The Select is not materialized, so it runs when DefaultValues
                        // is enumerated.
                        IEnumerable<object> values = handler.Data.Tables[0].AsEnumerable().Select(row => row[columns.ColumnName]).Distinct();

                        data.DefaultValues = values.Select(
                                                filterData => new DataVO
                                                {
                                                    Id = filterData == DBNull.Value ? "Null" : filterData.ToString(),
                                                    DisplayName = filterData == DBNull.Value ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "workportal-general-value-undefined") : filterData.ToString()
                                                });
                        break;
                    case EElementType.GridComboBox:
                        // The id column comes from the parameter right after this one, so a
                        // grid-combo parameter must be followed by its id parameter. Rows are
                        // grouped on the id and display pair, giving one entry per distinct pair.
                        var columnId = handler.QueryColumns.FirstOrDefault(p => p.Xpath == parameterVo[index + 1].Xpath);
                        var cData = handler.Data.Tables[0].AsEnumerable().GroupBy(row => new { Id = row[columnId.ColumnName], DisplayName = row[columns.ColumnName] }).Select(grp => new { Id = grp.Key.Id, DisplayName = grp.Key.DisplayName });
                        data.DefaultValues = cData.Select(
                          filterData => new DataVO
                          {
                              Id = filterData.Id.ToString(),
                              DisplayName = filterData.DisplayName.ToString()
                          });
                        break;
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the localized DisplayName, with the attribute's own DisplayName as the catalog
        /// fallback. defaultValue is used when the catalog returns null or there is no attribute.
        /// </summary>
        private string GetLocalizations(Attribute attribute, string defaultValue)
        {
            var loc = defaultValue;

            if (attribute != null)
            {
                loc = _resourceCatalog.GetStringMetadata(attribute.Guid, "DisplayName", attribute.DisplayName) ?? defaultValue;
            }

            return loc;
        }

        /// <summary>
        /// The entity id is resolved on every call, even when the cache already holds the
        /// attribute; only GetAttributeFromXpath is skipped on a hit. Keys combine the entity guid
        /// and xpath under the EAM region.
        /// </summary>
        private Attribute GetAttribute(Guid guidEntity, string xpath)
        {
            var entityId = this._util.GetEntityIdFromGuid(guidEntity);

            return this._attributeCacheManager.GetData("EAM", "QFM-" + guidEntity + xpath, () =>
            {
                return _entityServices.GetAttributeFromXpath(xpath, entityId);
            });
        }

        /// <summary>
        /// Counts case-table rows with no IDPLAN and no GUIDADHOCPROCESS value, which are the same
        /// rows GetCasesRows later turns into cells.
        /// </summary>
        private int CountCasesWithoutPlansAndLiveProcesses(DataTable cases)
        {
            return GetCasesWithoutLiveProcesses(GetCasesWithoutPlans(cases)).Count;
        }

        /// <summary>
        /// Only Xpath and SearchType matter downstream. IsAvoidPlanParameter matches them and sets
        /// AvoidPlans, and since Nullable has no case in the switch of
        /// ProcessParameterAndAddToDefinition, the -1 never becomes a filter value.
        /// </summary>
        private ParameterVo CreateAvoidPlanParameter()
        {
            return new ParameterVo { OrderType = OrderDirection.None, Xpath = GUIDPLAN_XPATH, SearchType = ComparisonType.Nullable, Value = -1 };
        }

        /// <summary>
        /// Counterpart for GUIDADHOCPROCESS, recognised by IsAvoidLiveProcessParameter to set
        /// AvoidLiveProcesses.
        /// </summary>
        private ParameterVo CreateAvoidLiveProcessesParameter()
        {
            return new ParameterVo { OrderType = OrderDirection.None, Xpath = GUIDADHOCPROCESS_XPATH, SearchType = ComparisonType.Nullable, Value = -1 };
        }

        private QueryFormResponse SearchCases(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, ICredential credential, bool showDisabledInstances = false)
        {
            return this.SearchCases(pageSize, pageNumber, entityGuid, includeAllUsers, parameters, credential, false, showDisabledInstances);
        }

        /// <summary>
        /// PRF_DisableQECasesPagination, false by default, chooses between filtering plan and ad
        /// hoc rows after the query (old path) and asking the engine to exclude them (new path).
        /// </summary>
        private QueryFormResponse SearchCases(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, ICredential credential, bool includeRecompileOption, bool showDisabledInstances = false)
        {
            var disableCasesPagination = CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false);

            if (disableCasesPagination)
            {
                return this.SearchCasesOld(pageSize, pageNumber, entityGuid, includeAllUsers, parameters, credential, includeRecompileOption);
            }

            return this.SearchCasesNew(pageSize, pageNumber, entityGuid, includeAllUsers, parameters, credential, includeRecompileOption, showDisabledInstances);
        }

        /// <summary>
        /// Old path: plan and ad hoc rows are excluded only when counting and building rows, the
        /// DataSet is paged locally when pageSize is positive, and the filtered count becomes
        /// TotalRecords. showDisabledInstances is not passed on.
        /// </summary>
        private QueryFormResponse SearchCasesOld(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, ICredential credential, bool includeRecompileOption)
        {
            QueryResultsHandler queryResult = this.GetQueryResult(pageSize, pageNumber, entityGuid, EQueryClass.CASES, includeAllUsers, parameters, credential, includeRecompileOption);

            // Counted before paging, so TotalRecords covers every returned case rather than just
            // the page.
            var count = this.CountCasesWithoutPlansAndLiveProcesses(queryResult.Data.Tables[QueryConsts.CaseTable]);

            if (pageSize > 0)
            {
                queryResult.Data = _util.GetPageEntities(queryResult.Data, pageSize, pageNumber);
            }

            return this.CreateQueryresponse(pageNumber, credential, queryResult, count);
        }

        /// <summary>
        /// New path: the engine excludes plan and ad hoc rows through the two added parameters, so
        /// its Count is used as TotalRecords. Rows are still paged locally with GetPageCases when
        /// pageSize is positive.
        /// </summary>
        private QueryFormResponse SearchCasesNew(int pageSize, int pageNumber, Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, ICredential credential, bool includeRecompileOption, bool showDisabledInstances = false)
        {
            QueryResultsHandler queryResult = this.SearchCasesWithAvoidPlanAndLiveProcesses(pageSize, pageNumber, entityGuid, includeAllUsers, parameters, credential, includeRecompileOption, showDisabledInstances, false);

            if (pageSize > 0)
            {
                queryResult.Data = _util.GetPageCases(queryResult.Data, pageSize, pageNumber);
            }

            return this.CreateQueryresponse(pageNumber, credential, queryResult, queryResult.Count);
        }

        /// <summary>
        /// TotalPages always comes from the engine's MaxPages, while TotalRecords is the count
        /// passed in. Rows are built from the DataSet as it stands, already paged.
        /// </summary>
        private QueryFormResponse CreateQueryresponse(int pageNumber, ICredential credential, QueryResultsHandler queryResult, int countCasesWithoutPlans)
        {
            var response = this.ProcessCasesQueryResult(queryResult.Data, credential);
            response.CurrentPage = pageNumber;
            response.TotalPages = queryResult.MaxPages;
            response.TotalRecords = countCasesWithoutPlans;
            return response;
        }

        private QueryFormResponse SearchEntities(int pageSize, int pageNumber, Guid entityGuid, List<ParameterVo> parameters, ICredential credential, bool onlyLocalResults = false)
        {
            return this.SearchEntities(pageSize, pageNumber, entityGuid, parameters, credential, onlyLocalResults, false, false);
        }

        /// <summary>
        /// Runs the entity query with includeAllUsers false, pages the DataSet locally when
        /// pageSize is positive, and shapes the first table into header and rows, with the engine's
        /// count as TotalRecords.
        /// </summary>
        private QueryFormResponse SearchEntities(int pageSize, int pageNumber, Guid entityGuid, List<ParameterVo> parameters, ICredential credential, bool onlyLocalResults = false, bool includeRecompileOption = false, bool showDisabledInstances = false)
        {
            var queryResult = this.GetQueryResult(pageSize, pageNumber, entityGuid, EQueryClass.ENTITIES, false, parameters, credential, onlyLocalResults, includeRecompileOption, showDisabledInstances, false);

            if (pageSize > 0)
            {
                queryResult.Data = _util.GetPageEntities(queryResult.Data, pageSize, pageNumber);
            }

            var response = this.ProcessEntitiesQueryResult(queryResult.Data.Tables[0], entityGuid, credential);
            response.CurrentPage = pageNumber;
            response.TotalPages = queryResult.MaxPages;
            response.TotalRecords = queryResult.Count;
            return response;
        }

        /// <summary>
        /// Builds a case definition restricted to the entity and to the user, or to all users, then
        /// adds the caller's parameters. The list is changed in place: a missing case-state
        /// parameter is added as an Exact ALL condition and, when GroupByCaseNumber is 1, a
        /// descending case-number sort is appended. Both then pass through the same loop as the
        /// caller's parameters.
        /// </summary>
        private QueryDefinition ProcessCasesQueryDefinition(Guid entityGuid, bool includeAllUsers, List<ParameterVo> parameters, int userId)
        {
            QueryDefinition query = new CaseQueryDefinition();

            // Apply templates entity filter parameter
            query.AddExactSearchParameter(EQueryEngineInternalParam.EntityId, entityGuid);
            var caseState = parameters.FirstOrDefault(i => i.Xpath == CASE_STATE_XPATH);
            var taskState = parameters.FirstOrDefault(i => i.Xpath == TASK_STATE_XPATH);

            // Process special case for state filtering
            if (caseState != null)
            {
                // An existing case-state value is normalised to a QueryCaseState member name when
                // it matches a member.
                this.ChangeCaseStateValue(ref caseState);
            }
            else
            {
                parameters.Add(this.CreateCaseStateParameter());
            }

            // Process special case for state filtering
            if (taskState != null)
            {
                // Task state gets no default; it is only normalised when present.
                this.ChangeTaskStateValue(ref taskState);
            }

            if (includeAllUsers)
            {
                query.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, "ALL");
            }
            else
            {
                query.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Id, userId);
            }

            // Only the exact string 1 turns on the case-number sort.
            if (CSettingsFactory.Settings["GroupByCaseNumber"] == "1")
            {
                parameters.Add(this.CreateRadNumberParameter());
            }

            // Process search parameters
            foreach (ParameterVo parameter in parameters)
            {
                this.ProcessParameterAndAddToDefinition(ref query, parameter);
            }

            return query;
        }

        /// <summary>
        /// Builds an entity definition and throws ArgumentException for a null or empty list. An
        /// Included parameter with a DisplayXpath is split in two. A copy with no value stays
        /// Included, keeps the order and search type, and outputs the xpath joined with the display
        /// xpath. The original is set to not Included, stays so in the caller's list, and still
        /// adds its condition.
        /// </summary>
        private QueryDefinition ProcessEntityQueryDefinition(Guid entityGuid, List<ParameterVo> parameters)
        {
            if (parameters == null || parameters.Count == 0)
            {
                throw new ArgumentException("Parameters could not be empty.");
            }

            QueryDefinition query = new EntityQueryDefinition(CEntityManager.GetEntityIdFromGuid(entityGuid));

            foreach (var parameter in parameters)
            {
                if (parameter.Included && !string.IsNullOrEmpty(parameter.DisplayXpath))
                {
                    var newParameter = new ParameterVo();
                    newParameter.Included = true;
                    newParameter.OrderType = parameter.OrderType;
                    newParameter.SearchType = parameter.SearchType;
                    newParameter.Value = null;
                    newParameter.Xpath = parameter.Xpath;
                    newParameter.DisplayXpath = parameter.DisplayXpath;
                    parameter.Included = false;

                    this.ProcessParameterAndAddToDefinition(ref query, newParameter);
                }

                this.ProcessParameterAndAddToDefinition(ref query, parameter);
            }

            return query;
        }

        /// <summary>
        /// The case header uses Guid.Empty as base entity. The rows receive the credential only as
        /// a CCredential, so any other implementation arrives as null and its dates are not shifted
        /// to the client time zone.
        /// </summary>
        private QueryFormResponse ProcessCasesQueryResult(DataSet data, ICredential credential)
        {
            QueryFormResponse response = new QueryFormResponse();
            response.Header = this.GetCasesHeader(data, Guid.Empty, credential).ToArray();
            response.Rows = this.GetCasesRows(data, response.Header, credential as CCredential);
            return response;
        }

        /// <summary>
        /// Entity results use a single table, with the entity guid as the base for column names.
        /// </summary>
        private QueryFormResponse ProcessEntitiesQueryResult(DataTable data, Guid baseEntity, ICredential credential)
        {
            QueryFormResponse response = new QueryFormResponse();
            response.Header = this.GetEntitiesHeader(data, baseEntity).ToArray();
            response.Rows = this.GetEntitiesRows(data, response.Header, credential);
            return response;
        }

        /// <summary>
        /// Collects printable columns from the case table and, when present, the task table. It
        /// adds a View column at index 1000 for users allowed on the view-case page, then orders by
        /// Index; OrderBy is stable, so equal indexes keep collection order.
        /// </summary>
        private List<CellVo> GetCasesHeader(DataSet data, Guid baseEntity, ICredential credential)
        {
            List<CellVo> header = new List<CellVo>();

            this.GetPrintableHeaders(data.Tables[QueryConsts.CaseTable].Columns, ref header, baseEntity, QueryConsts.ColumnHeaderProperty);
            if (data.Tables.Contains(QueryConsts.TaskTable))
            {
                this.GetPrintableHeaders(data.Tables[QueryConsts.TaskTable].Columns, ref header, baseEntity, QueryConsts.ColumnHeaderProperty);
            }

            if (_authorization.HasAccessToPage(credential, AuthorizationPages.UserPortalViewCase))
            {
                header.Add(new CellVo { Name = "View", Index = 1000 });
            }

            return header.OrderBy(h => h.Index).ToList();
        }

        private List<CellVo> GetEntitiesHeader(DataTable data, Guid baseEntity)
        {
            List<CellVo> header = new List<CellVo>();
            this.GetPrintableHeaders(data.Columns, ref header, baseEntity, QueryConsts.ColumnHeaderProperty);

            return header.OrderBy(h => h.Index).ToList();
        }

        /// <summary>
        /// Only rows with no plan and no ad hoc process become grid rows, so the array can have
        /// fewer rows than the table, and each row needs an IDCASE column. Cells follow header
        /// order, one per header column.
        /// </summary>
        private CellVo[,] GetCasesRows(DataSet data, CellVo[] header, CCredential credential = null)
        {
            DataTable rowsTable = data.Tables[QueryConsts.CaseTable];
            List<DataRow> casesWithoutPlans = GetCasesWithoutLiveProcesses(GetCasesWithoutPlans(rowsTable));

            CellVo[,] rows = new CellVo[casesWithoutPlans.Count, header.Length];
            for (int i = 0; i < casesWithoutPlans.Count; i++)
            {
                DataRow dataRow = casesWithoutPlans[i];

                object idCaseValue = dataRow["IDCASE"];
                for (int j = 0; j < header.Length; j++)
                {
                    rows[i, j] = this.GetCasesValue(dataRow, header[j].Name, idCaseValue, credential);
                }
            }

            return rows;
        }

        /// <summary>
        /// Keeps a row when its table has no GUIDADHOCPROCESS column or when the value there is
        /// DBNull.
        /// </summary>
        private List<DataRow> GetCasesWithoutLiveProcesses(List<DataRow> cases)
        {
            var result = new List<DataRow>();

            foreach (DataRow row in cases)
            {
                if (row.Table.Columns.Contains(GUIDADHOCPROCESS_XPATH))
                {
                    if (row[GUIDADHOCPROCESS_XPATH] == DBNull.Value)
                    {
                        result.Add(row);
                    }
                }
                else
                {
                    result.Add(row);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Keeps rows whose IDPLAN is DBNull; the table must have an IDPLAN column, or the DataRow
        /// indexer throws.
        /// </summary>
        private List<DataRow> GetCasesWithoutPlans(DataTable cases)
        {
            var checkedRows = new List<DataRow>();

            for (int i = 0; i < cases.Rows.Count; i++)
            {
                DataRow rowAux = cases.Rows[i];

                if (rowAux["IDPLAN"] == DBNull.Value)
                {
                    checkedRows.Add(rowAux);
                }
            }

            return checkedRows;
        }

        /// <summary>
        /// Unlike cases, every entity row becomes a grid row, and every header name must exist as a
        /// column in the table.
        /// </summary>
        private CellVo[,] GetEntitiesRows(DataTable data, CellVo[] header, ICredential credential)
        {
            CellVo[,] rows = new CellVo[data.Rows.Count, header.Length];

            for (int i = 0; i < data.Rows.Count; i++)
            {
                for (int j = 0; j < header.Length; j++)
                {
                    rows[i, j] = this.GetEntitiesValue(data.Rows[i], header[j].Name, credential);
                }
            }

            return rows;
        }

        /// <summary>
        /// Columns in the case table other than the five current task, user and location names are
        /// read straight from the row. Those five, View, and any column absent from the case table
        /// are built from the task child rows. In the direct branch, RADNUMBER gets a JSON object
        /// pairing the case id with the number as its custom value, and Value is always the
        /// formatted cell.
        /// </summary>
        private CellVo GetCasesValue(DataRow row, string columnName, object idCaseValue, CCredential credential = null)
        {
            JSONObject jsonObject;
            CellVo cell = new CellVo();
            if (row.Table.Columns.Contains(columnName) && (!columnName.Equals("CurrentTask", StringComparison.InvariantCultureIgnoreCase) && !columnName.Equals("CurrentFullName", StringComparison.InvariantCultureIgnoreCase) && !columnName.Equals("CurrentUserName", StringComparison.InvariantCultureIgnoreCase) && !columnName.Equals("CurrentLocation", StringComparison.InvariantCultureIgnoreCase) && !columnName.Equals("CurrentUser", StringComparison.InvariantCultureIgnoreCase)))
            {
                if (columnName.Equals("RADNUMBER"))
                {
                    jsonObject = new JSONObject();
                    jsonObject.put("idCase", idCaseValue);
                    jsonObject.put("radNumber", row["RADNUMBER"]);
                    cell.CustomValue = jsonObject;
                }
                else
                {
                    object value = row[columnName];
                    cell.CustomValue = this.FormatValue(value, credential);
                }

                object valueObj = row[columnName];
                cell.Value = this.FormatValue(valueObj, credential);
            }
            else
            {
                object value;
                List<object> parts = new List<object>();
                JSONArray jsonArray = new JSONArray();

                // The workflow id is resolved for every task-based column, which loads the process
                // instance when the row has no idWorkflow column.
                var idWorkflow = this.GetIdWorkflow(row, idCaseValue);

                if (columnName.Equals("View"))
                {
                    jsonObject = new JSONObject();
                    jsonObject.put("idCase", idCaseValue);
                    jsonObject.put("idWorkflow", idWorkflow);
                    cell.CustomValue = jsonObject;
                }
                else if (columnName.Equals("CurrentTask", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Task rows are grouped by name and only the first row of each group is used,
                    // with parts also guarding against repeats. For tasks named Review, Review and
                    // Approve, the array holds two entries and Value is "Review - Approve". The
                    // colour comes from the first row's estimated solution date.
                    DataRow[] taskRows = row.GetChildRows(QueryConsts.CaseTaskRelation);
                    if (taskRows.Length != 0)
                    {
                        taskRows.AsEnumerable().GroupBy(x => x.Field<string>(columnName)).ToList().ForEach(cr =>
                        {
                            DataRow c = cr.FirstOrDefault();
                            value = c[columnName];

                            if (value is Guid)
                            {
                                value = value.ToString();
                            }
                            else if (value is DateTime)
                            {
                                value = this.FormatValue(value, credential);
                            }

                            string stateColor = _util.GetTaskStateColor(this.GetEstimatedSolutionDate(c));

                            jsonObject = new JSONObject();
                            if (!parts.Contains(value))
                            {
                                jsonObject.put("taskName", value);
                                jsonObject.put("colorState", stateColor);
                                jsonObject.put("idTask", c["idTask"]);
                                jsonObject.put("idWorkItem", c["idWorkItem"].ToString());
                                jsonObject.put("idCase", idCaseValue);
                                jsonObject.put("idWorkflow", idWorkflow);
                                jsonArray.put(jsonObject);
                                parts.Add(value);
                            }
                        });
                    }
                    else
                    {
                        // A case with no tasks still gets one entry with empty fields, so the
                        // client always receives the case and workflow ids.
                        jsonObject = new JSONObject();
                        jsonObject.put("taskName", string.Empty);
                        jsonObject.put("idTask", string.Empty);
                        jsonObject.put("idWorkItem", string.Empty);
                        jsonObject.put("idCase", idCaseValue);
                        jsonObject.put("colorState", string.Empty);
                        jsonObject.put("idWorkflow", idWorkflow);
                        jsonArray.put(jsonObject);
                    }

                    // A closed case gets an extra entry whose colour comes from the case state
                    // instead of a task date; CASECLOSED must exist and convert to a bool.
                    if (Convert.ToBoolean(row["CASECLOSED"]))
                    {
                        jsonObject = new JSONObject();
                        jsonObject.put("taskName", string.Empty);
                        jsonObject.put("idTask", string.Empty);
                        jsonObject.put("idWorkItem", string.Empty);
                        jsonObject.put("idCase", idCaseValue);
                        jsonObject.put("colorState", this._util.TaskState(row["IDCASESTATE"].ToString()));
                        jsonObject.put("idWorkflow", idWorkflow);
                        jsonArray.put(jsonObject);
                    }

                    cell.CustomValue = jsonArray;
                    cell.Value = string.Join(" - ", parts.ToArray());
                }
                else
                {
                    // Other task columns put every task's value into the array, duplicates
                    // included, while Value joins only the distinct ones with " - ".
                    DataRow[] taskRows = row.GetChildRows(QueryConsts.CaseTaskRelation);
                    foreach (DataRow taskRow in taskRows)
                    {
                        value = taskRow[columnName];
                        if (value is Guid)
                        {
                            value = value.ToString();
                        }
                        else if (value is DateTime)
                        {
                            value = this.FormatValue(value, credential);
                        }

                        // validate estimated date format, so, if task is of type emulated should be empty
                        if (columnName.Equals("wiEstimatedSolutionDate", StringComparison.InvariantCultureIgnoreCase))
                        {
                            object taskType = taskRow["idTaskType"];
                            // The comparison uses the integer value of ETaskType.Emulated; a null
                            // task type keeps the date.
                            if (taskType != DBNull.Value && Convert.ToInt32(taskType) == Convert.ToInt32(ETaskType.Emulated))
                            {
                                value = DBNull.Value;
                            }
                        }

                        jsonArray.put(value);

                        if (!parts.Contains(value))
                        {
                            parts.Add(value);
                        }
                    }

                    cell.CustomValue = jsonArray;
                    cell.Value = string.Join(" - ", parts.ToArray());
                }
            }

            return cell;
        }

        /// <summary>
        /// Reads idWorkflow from the row, with DBNull giving 0; without that column, the process
        /// instance is loaded by case id and its definition id is returned.
        /// </summary>
        private int GetIdWorkflow(DataRow row, object idCase)
        {
            if (row.Table.Columns.Contains("idWorkflow"))
            {
                var obj = row["idWorkflow"];
                if (obj != DBNull.Value)
                {
                    return Convert.ToInt32(obj);
                }
                return 0;
            }
            else
            {
                return CProcessManager.getProcessInstance(null, Convert.ToInt32(idCase)).ProcessDefinition.Id;
            }
        }

        /// <summary>
        /// CustomValue starts as the raw cell. A BusinessKeyVO ends up holding the value of its
        /// last business key, because each pass of the loop overwrites the previous one. A DateTime
        /// is formatted and copied to Value, and other types leave Value unset.
        /// </summary>
        private CellVo GetEntitiesValue(DataRow row, string columnName, ICredential credential)
        {
            CellVo cell = new CellVo();
            cell.CustomValue = row[columnName];
            if (cell.CustomValue is BusinessKeyVO)
            {
                foreach (var item in (cell.CustomValue as BusinessKeyVO).BusinessKeys)
                {
                    cell.CustomValue = item.Value;
                }
            }
            else if (cell.CustomValue is DateTime)
            {
                cell.CustomValue = this.FormatValue(cell.CustomValue, credential);
                cell.Value = cell.CustomValue;
            }

            return cell;
        }

        /// <summary>
        /// Adds a header cell for each column that carries the given extended property and passes
        /// CanAddColumn. Index comes from the output-order property, which Convert.ToInt32 turns
        /// into 0 when missing. A cell already in the list, by CellVo's own equality, is not added
        /// again.
        /// </summary>
        private void GetPrintableHeaders(DataColumnCollection dataColumns, ref List<CellVo> headers, Guid baseEntity, string extendedProperty)
        {
            foreach (DataColumn dataColumn in dataColumns)
            {
                if (dataColumn.ExtendedProperties.ContainsKey(extendedProperty) && _util.CanAddColumn(dataColumn))
                {
                    CellVo header = new CellVo();
                    header.CustomValue = _util.ExtractColumnName(dataColumn, baseEntity, extendedProperty);
                    header.DataType = this._util.ExtractColumnDataType(dataColumn);
                    header.Xpath = this._util.ExtractColumnXpath(dataColumn);
                    header.Name = dataColumn.ColumnName;
                    header.Index = Convert.ToInt32(dataColumn.ExtendedProperties[QueryConsts.OutputOrderProperty]);
                    header.FieldName = dataColumn.ColumnName.ToLower();

                    if (!headers.Contains(header))
                    {
                        headers.Add(header);
                    }
                }
            }
        }

        /// <summary>
        /// Enum.IsDefined accepts an exact member name or an integral value of the enum's
        /// underlying type and throws for other value types. A match is rewritten to the member's
        /// name, so a numeric value becomes the name of the member with that number.
        /// </summary>
        private void ChangeCaseStateValue(ref ParameterVo caseState)
        {
            if (Enum.IsDefined(typeof(QueryCaseState), caseState.Value))
            {
                caseState.Value = Enum.Parse(typeof(QueryCaseState), caseState.Value.ToString(), true).ToString();
            }
        }

        /// <summary>
        /// Same normalisation for task state against QueryTaskState.
        /// </summary>
        private void ChangeTaskStateValue(ref ParameterVo taskState)
        {
            if (Enum.IsDefined(typeof(QueryTaskState), taskState.Value))
            {
                taskState.Value = Enum.Parse(typeof(QueryTaskState), taskState.Value.ToString(), true).ToString();
            }
        }

        /// <summary>
        /// Default when no case-state parameter is given: an Exact ALL condition that is neither
        /// output nor sorted.
        /// </summary>
        private ParameterVo CreateCaseStateParameter()
        {
            return new ParameterVo { Included = false, OrderType = OrderDirection.None, SearchType = ComparisonType.Exact, Value = "ALL", Xpath = CASE_STATE_XPATH };
        }

        /// <summary>
        /// Used for the descending case-number sort when GroupByCaseNumber is 1.
        /// </summary>
        private ParameterVo CreateRadNumberParameter()
        {
            return new ParameterVo { OrderType = OrderDirection.Desc, Xpath = CASE_RADNUMBER_XPATH };
        }

        /// <summary>
        /// Applies one parameter in a fixed order: translate the xpath and write it back into the
        /// parameter, add a sort, output the xpath joined with the display xpath, set the avoid
        /// flags, then add a condition when the value is not null. A value the util recognises as a
        /// business key is replaced by its numeric id first. None is treated as Exact, and Range,
        /// Nullable and NotNullable add no condition here.
        /// </summary>
        private void ProcessParameterAndAddToDefinition(ref QueryDefinition queryDefinition, ParameterVo parameter)
        {
            // Change parameter (in case of columns in RelatedEntities: will se RadicadosFuncionario$Nombre will be translate to Radicados$FuncionarioId.Nombre
            parameter.Xpath = _util.TranslateXpathForQueryEngine(parameter.Xpath); // LECTURA DE COLUMNAS

            if (parameter.OrderType != OrderDirection.None)
            {
                queryDefinition.AddSortByColumn(parameter.Xpath, parameter.OrderType == OrderDirection.Asc);
            }

            if (parameter.Included)
            {
                queryDefinition.AddOutputXPaths(XPathUtil.ConcatXPath(parameter.Xpath, parameter.DisplayXpath));
            }

            if (IsAvoidPlanParameter(parameter))
            {
                queryDefinition.Configuration.AvoidPlans = true;
            }

            if (IsAvoidLiveProcessParameter(parameter))
            {
                queryDefinition.Configuration.AvoidLiveProcesses = true;
            }

            if (parameter.Value != null)
            {
                long idRad = 0;
                if (_util.IsBusinessKey(parameter.Value, ref idRad))
                {
                    parameter.Value = idRad;
                }

                switch (parameter.SearchType)
                {
                    case ComparisonType.Approx:
                        queryDefinition.AddApproxSearchParameter(parameter.Xpath, parameter.Value, true);
                        break;

                    case ComparisonType.From:
                        queryDefinition.AddBetweenParameterFrom(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.To:
                        queryDefinition.AddBetweenParameterTo(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.None:
                    case ComparisonType.Exact:
                        queryDefinition.AddExactSearchParameter(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.QueryFormWildcardSearch:
                        queryDefinition.AddWildcardSearchParameter(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.QueryFormNotExactSearch:
                        queryDefinition.AddNotExactSearchParameter(parameter.Xpath, parameter.Value);
                        break;

                    case ComparisonType.QueryFormNotExactOrNullSearch:
                        queryDefinition.AddNotExactOrNullSearchParameter(parameter.Xpath, parameter.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Non-dates come back unchanged. A DateTime exactly at midnight prints as the invariant
        /// short date (MM/dd/yyyy) with no time-zone shift. Any other time is converted to the
        /// client time zone first and prints with the invariant long time appended, so a value at
        /// 14:30 server time shows its converted time as HH:mm:ss.
        /// </summary>
        private object FormatValue(object dateObject, ICredential credential)
        {
            if (dateObject is DateTime)
            {
                DateTime valObj = Convert.ToDateTime(dateObject);
                DateTime dateToFormat = valObj;
                string format;

                if (valObj.TimeOfDay.TotalSeconds == 0)
                {
                    format = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern;
                }
                else
                {
                    format = CultureInfo.InvariantCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.InvariantCulture.DateTimeFormat.LongTimePattern;

                    // Not apply filter date
                    dateToFormat = GetGlobalizationDate(valObj, credential);
                }

                return dateToFormat.ToString(format);
            }

            return dateObject;
        }

        /// <summary>
        /// Converts server time to the time zone named in the credential, which must be a
        /// CCredential; a null credential leaves the date unchanged.
        /// </summary>
        private DateTime GetGlobalizationDate(DateTime date, ICredential credential)
        {
            if (credential != null)
            {
                date = new CBLGlobalization(((CCredential)credential).TimeZoneName, string.Empty).ServerDateToClientDate(date);
            }

            return date;
        }

        /// <summary>
        /// Prefers WiEstimatedSolutionDate, then the TASKSTATE column converted to a date, and
        /// returns DateTime.MinValue when neither holds a value; WiEstimatedSolutionDate must exist
        /// as a column.
        /// </summary>
        private DateTime GetEstimatedSolutionDate(DataRow taskRow)
        {
            if (taskRow["WiEstimatedSolutionDate"] != null && taskRow["WiEstimatedSolutionDate"] != DBNull.Value)
            {
                return Convert.ToDateTime(taskRow["WiEstimatedSolutionDate"]);
            }

            if (taskRow.Table.Columns.Contains("TASKSTATE") && taskRow["TASKSTATE"] != null && taskRow["TASKSTATE"] != DBNull.Value)
            {
                return Convert.ToDateTime(taskRow["TASKSTATE"]);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Matches by search type and xpath only, so any caller-supplied Nullable parameter on
        /// GUIDADHOCPROCESS also sets AvoidLiveProcesses.
        /// </summary>
        private static bool IsAvoidLiveProcessParameter(ParameterVo parameter)
        {
            return parameter.SearchType == ComparisonType.Nullable && parameter.Xpath == GUIDADHOCPROCESS_XPATH;
        }

        /// <summary>
        /// Matches by search type and xpath only, so any caller-supplied Nullable parameter on
        /// GUIDPLAN also sets AvoidPlans.
        /// </summary>
        private static bool IsAvoidPlanParameter(ParameterVo parameter)
        {
            return parameter.SearchType == ComparisonType.Nullable && parameter.Xpath == GUIDPLAN_XPATH;
        }

        #endregion
    }
}
