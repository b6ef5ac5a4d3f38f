/*
 * Runs workitem and case queries and assembles their input parameters. WorkitemsQueryFacade asks
 * the query factory for a WORKITEMS processor and converts the definition into a
 * NameValueCollection through ParametersAssemblerForInternalXPaths. It then applies configuration
 * flags to the processor, runs it, patches blank task and plan-name cells in CASETABLE from
 * fallback columns, and wraps the data set in a paged results handler. The assembler maps each
 * parameter, output xpath and sort entry to a prefixed form key, resolving internal xpaths through
 * QueryEngineInternalXPathManager. For entity queries it first rewrites the additional where
 * clause and adds the outputs that clause references; page and page-size keys are added last.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Facade.Localization;
using PrireNor.WFES.Query.Processor;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using CCredential = PrireNor.Authentication.CCredential;
using PrireNor.Globalization;
using PrireNor.PAL.Util;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.WFES.Query.Facade
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class WorkitemsQueryFacade : IInternalQueryFacade
    {
        private readonly IBLAuthorization _auth;

        public WorkitemsQueryFacade(IBLAuthorization auth)
        {
            _auth = auth;
        }

        /// <summary>
        /// The culture arguments are not forwarded; the processor is built with the current
        /// thread's UI culture in both culture slots.
        /// </summary>
        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def, CultureInformation culture, CultureInformation? cultureIn = null)
        {
            return ExecuteQuery(credential, def);
        }

        public QueryResultsHandler ExecuteQuery(CCredential credential, IQueryDefinition def)
        {
            IQueryProcessor query = CQueryFactory.getQueryFactory().getQuery(
                EQueryType.WORKITEMS,
                this._auth,
                credential,
                Thread.CurrentThread.CurrentUICulture,
                Thread.CurrentThread.CurrentUICulture);

            var paramsColl = def.ResolveParameters(new ParametersAssemblerForInternalXPaths());

            // Both casts assume the factory returned a WorkitemsQueryProcessor for WORKITEMS, and
            // any other type throws InvalidCastException. These flags are only ever set to true
            // here, never cleared.
            if (def.Configuration.ShowEventsAsTasks)
            {
                ((WorkitemsQueryProcessor)query).ShowEventsAsTasks = true;
            }

            if (def.Configuration.OnlyFavorites)
            {
                ((WorkitemsQueryProcessor)query).OnlyFavorites = true;
            }

            // Case definitions also require the processor to be a CCasesQueryProcessor so that it
            // can receive the smart inbox information.
            if (def is CaseQueryDefinition)
            {
                ((CCasesQueryProcessor)query).SmartInboxInfo = ((CaseQueryDefinition)def).SmartInboxInfo;
            }

            CBaseQuery baseQuery;
            // baseQuery is filled through the out parameter and later supplies ResolveResults to
            // whichever handler is built.
            DataSet results = query.ExecuteQuery(out baseQuery, paramsColl);

            // Only the CASETABLE table is post-processed; any other tables in the data set are
            // returned untouched.
            DataTable queryDataTable = results.Tables["CASETABLE"];

            // Each pair is {target column, fallback column}: a blank CurrentTask takes the
            // activityPlanName value and a blank WFCLSDISPLAYNAME takes planName.
            var columnNames = new[] {
                new [] { "CurrentTask", "activityPlanName" },
                new [] { "WFCLSDISPLAYNAME", "planName" }
            };

            foreach (var columnName in columnNames)
            {
                var column = queryDataTable.Columns[columnName[0]];
                // A missing target column is skipped, but when it exists the fallback column must
                // also exist, otherwise the row indexer throws ArgumentException.
                if (column == null)
                {
                    continue;
                }

                foreach (DataRow row in queryDataTable.Rows)
                {
                    // Example: if CurrentTask is DBNull or whitespace and activityPlanName is
                    // 'Review', the cell becomes 'Review'; if activityPlanName is also DBNull, the
                    // cell becomes an empty string.
                    row[column] = IsNull(row[column], row[columnName[1]]);
                }
            }

            QueryResultsHandler resultHandler = null;
            // Get 'QueryColumnResultMetadata' from resultset
            var queryDefinition = def as QueryDefinition;
            // Only QueryDefinition-based definitions get column metadata and a
            // CasesQueryResultHandler; any other IQueryDefinition gets a plain handler with null
            // columns.
            if (queryDefinition != null)
            {
                var metadata = new QueryResultMetadataAssembler(queryDefinition, queryDataTable).GetQueryResultMetadata();
                // The idWFClass column is matched case-insensitively; an OutputOrder of 0 on it is
                // rewritten to 999, and any other order is kept.
                var idWFClassColumn = metadata.Columns.FirstOrDefault(c => string.Compare(c.ColumnName, "idWFClass", true) == 0);
                if (idWFClassColumn != null)
                {
                    if (idWFClassColumn.OutputOrder == 0)
                    {
                        idWFClassColumn.OutputOrder = 999;
                    }
                }
                resultHandler = new CasesQueryResultHandler(results, baseQuery.ResolveResults(), def.Configuration.PageSize, metadata.Columns);
            }
            else
            {
                resultHandler = new QueryResultsHandler(results, baseQuery.ResolveResults(), def.Configuration.PageSize, null);
            }

            return resultHandler;
        }


        /// <summary>
        /// Returns value1 as a string unless it is DBNull, empty or whitespace. In that case it
        /// returns value2 as a string, or an empty string when value2 is DBNull.
        /// </summary>
        private string IsNull(object value1, object value2)
        {
            if (value1 is DBNull ||
                string.IsNullOrWhiteSpace(value1.ToString()))
            {
                if (value2 is DBNull)
                {
                    return string.Empty;
                }
                return value2.ToString();
            }
            return value1.ToString();
        }
    }

    /// <summary>
    /// Translates entity and case query definitions into the form-style key/value pairs the query
    /// processors read. The key prefixes tell the processor how to use each value: U_ for entity
    /// outputs, S_ and T_ for sort order, FROM__ and TO__ for ranges, operator prefixes such as
    /// APPROX__ for comparisons, and h_ or I_ for control and internal values.
    /// </summary>
    class ParametersAssemblerForInternalXPaths : IParametersAssembler
    {
        /// <summary>
        /// Matches runs of letters, digits, underscores and dots, so a dotted path such as a.id
        /// forms a single token; replaceId uses it to find standalone id tokens.
        /// </summary>
        private static readonly Regex RegExpressionId = new Regex(@"[a-zA-Z0-9_.]+");

        #region IParametersAssembler Members

        public NameValueCollection ProcessQueryDefinition(QueryDefinition definition)
        {
            var ret = new NameValueCollection();

            // Entity queries always send the entity id and h_showDisableInstances=false, and send
            // h_maxRowsAllowed only when a limit is set.
            if (definition is EntityQueryDefinition)
            {
                var entQuery = (EntityQueryDefinition)definition;
                ret.Add("h_idEnt", entQuery.IdEntity.ToString());
                ret.Add("h_showDisableInstances", "false");
                if (entQuery.MaxRowsAllowed != null)
                {
                    ret.Add("h_maxRowsAllowed", Convert.ToString(entQuery.MaxRowsAllowed.Value));
                }

                // parse the addWhere clause to get all inner paths
                parseAdditionalWhereClause(entQuery);

                // The parse call above can rewrite or null the clause and add output xpaths. It
                // must run before the clause is read here and before OutputXPaths is enumerated
                // below, or referenced attributes would not be emitted as U_ keys.
                if (!string.IsNullOrEmpty(entQuery.AdditionalWhereClause))
                {
                    ret.Add("h_additionalWhereClause", entQuery.AdditionalWhereClause);
                }

                foreach (var param in entQuery.Parameters)
                {
                    // Parameter xpaths go through MapInternalXPaths with its prefix flag on, which
                    // throws for h_pageSize, pag or any xpath starting with I_.
                    string key = MapInternalXPaths(param.XPath);
                    if (param is SimpleQueryParam)
                    {
                        // Handle normal prirenor parameter
                        var simpleParam = (SimpleQueryParam)param;
                        object value = simpleParam.Value;
                        // A VERALLTASKS parameter whose value is True requests all users' tasks
                        // through I_USERS=ALL and is not sent under its own key.
                        if (param.XPath == QueryEngineInternalXPathManager.AsXPath(EQueryEngineInternalParam.VERALLTASKS)
                            && value.ToString().Trim() == "True")
                        {
                            // Admin Tasks
                            ret.Add("I_USERS", "ALL");
                        }
                        else
                        {
                            // A value starting with %7B is a URL-encoded JSON object: it is
                            // unescaped and parsed, and if parsing fails the original raw value is
                            // used instead.
                            if (value != null && value.ToString().IndexOf("%7B") == 0)
                            {
                                value = Uri.UnescapeDataString(value.ToString());
                                try
                                {
                                    value = new JSONObject(value.ToString());
                                }
                                catch
                                {
                                    value = simpleParam.Value;
                                }
                            }

                            JSONObject jValue = value as JSONObject;

                            string sipValue = null;
                            if (jValue != null)
                            {
                                // A JSON value is resolved to an entity by its business key, and
                                // that entity's surrogate key value is sent in place of the
                                // object.
                                sipValue = Convert.ToString(SerializationUtil.GetEntityByBusinessKey(jValue).SurrogateKeyValue);
                            }
                            else
                            {
                                sipValue = value.ToString();
                            }

                            // Only the first matching parameter type adds a prefix. Example: an
                            // ApproxQueryParam on P_name becomes APPROX__P_name. An
                            // ExactQueryParam gets EXACT__ only when its key starts with P_;
                            // otherwise its key is left as is.
                            if (param is ApproxQueryParam)
                                key = AddPrefixToXPath(key, "APPROX");
                            else if (key.StartsWith("P_") && param is ExactQueryParam)
                                key = "EXACT__" + key;
                            else if (param is NotExactQueryParam)
                                key = AddPrefixToXPath(key, "NOTEXACT");
                            else if (param is NotExactOrNullQueryParam)
                                key = AddPrefixToXPath(key, "NOTEXACTORNULL");

                            // Empty values add no key at all. A FullLikeQueryParam gets a leading
                            // %, so 'abc' is sent as '%abc'.
                            if (sipValue.Length > 0)
                            {
                                if (param is FullLikeQueryParam)
                                    sipValue = "%" + sipValue;
                                ret.Add(key, sipValue);
                            }
                        }
                    }
                    else if (param is BetweenParameter)
                    {
                        // Range parameters are written as separate FROM/TO keys; any other
                        // non-simple parameter type aborts the whole assembly with an exception.
                        AddBetweenParameters(ret, param);
                    }
                    else
                    {
                        throw new Exception("Unsupported parameter type: " + param.GetType().Name);
                    }
                }

                // Each output xpath is sent as U_ plus its mapped xpath with value 1; each sort
                // entry is sent as S_ with 1 for ascending and 0 for descending.
                foreach (var xpath in entQuery.OutputXPaths)
                {
                    ret.Add("U_" + MapInternalXPaths(xpath), "1");
                }

                foreach (var item in entQuery.SortInfo)
                {
                    ret.Add("S_" + MapInternalXPaths(item.Xpath), item.IsSortAscending ? "1" : "0");
                }
            }
            else if (definition is CaseQueryDefinition)
            {

                // AllInternals decides below whether an output or sort xpath is treated as an
                // internal column or as an attribute.
                var internals = AllInternals;

                var caseQuery = (CaseQueryDefinition)definition;

                foreach (var param in caseQuery.Parameters)
                {
                    string key = MapInternalXPaths(param.XPath);
                    if (param is SimpleQueryParam)
                    {
                        // Handle normal prirenor parameter
                        var simpleParam = (SimpleQueryParam)param;

                        string strValue;
                        // GetElementType is null for non-array values, so only a long[] takes this
                        // branch; for example {3, 7} becomes the string [3,7]. Other values use
                        // ToString.
                        if (simpleParam.Value.GetType().GetElementType() == typeof(Int64))
                        {
                            strValue = "[" + string.Join(",", (long[])simpleParam.Value) + "]";
                        }
                        else
                        {
                            strValue = simpleParam.Value.ToString();
                        }

                        // An IDUSERS value of ALL, in any letter case, or a VERALLTASKS value of
                        // True both become I_USERS=ALL instead of a normal key.
                        if (param.XPath == QueryEngineInternalXPathManager.AsXPath(EQueryEngineInternalParam.IDUSERS) &&
                            string.Equals(strValue.ToString().Trim(), "ALL", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Admin Tasks
                            ret.Add("I_USERS", "ALL");
                        }
                        else if (param.XPath == QueryEngineInternalXPathManager.AsXPath(EQueryEngineInternalParam.VERALLTASKS) &&
                            strValue.ToString().Trim() == "True")
                        {
                            // Admin Tasks
                            ret.Add("I_USERS", "ALL");
                        }
                        else
                        {
                            // Case queries support APPROX, WILDCARD, NOTEXACT and NOTEXACTORNULL
                            // prefixes; there is no EXACT__ branch here, so other parameter keys
                            // pass through unchanged.
                            if (param is ApproxQueryParam)
                                key = AddPrefixToXPath(key, "APPROX");
                            else if (param is WildcardQueryParam)
                                key = AddPrefixToXPath(key, "WILDCARD");
                            else if (param is NotExactQueryParam)
                                key = AddPrefixToXPath(key, "NOTEXACT");
                            else if (param is NotExactOrNullQueryParam)
                                key = AddPrefixToXPath(key, "NOTEXACTORNULL");

                            if (strValue.Length > 0)
                            {
                                if (param is FullLikeQueryParam)
                                    strValue = "%" + strValue;

                                ret.Add(key, strValue);
                            }
                        }
                    }
                    else if (param is BetweenParameter)
                    {
                        AddBetweenParameters(ret, param);
                    }
                    else
                    {
                        throw new Exception("Unsupported parameter type: " + param.GetType().Name);
                    }
                }
                //Add Output columns to the Query.
                foreach (string strOutputXPath in caseQuery.OutputXPaths)
                {
                    // Outputs and sorts are mapped without the prefix flag and compared
                    // upper-cased against AllInternals. An xpath whose upper-case form is IDCASE
                    // gets the internal output prefix, while one such as MyAttr gets the attribute
                    // output prefix.
                    string strXPath = MapInternalXPaths(strOutputXPath, false);

                    if (!internals.Contains(strXPath.ToUpper()))
                    {
                        // Process Attributes
                        ret.Add(MagicFormDefs.pfxOutput + strXPath, "1");
                    }
                    else
                    {
                        ret.Add(MagicFormDefs.pfxInternalOutput + strXPath, "1");
                    }
                }

                //Set Sorting for Attributes in queries
                foreach (QuerySortInfo sortInfo in caseQuery.SortInfo)
                {
                    // Sort keys follow the same split: internals get T_ and attributes get S_,
                    // with 1 for ascending and 0 for descending.
                    string strXPath = MapInternalXPaths(sortInfo.Xpath, false);

                    if (!internals.Contains(strXPath.ToUpper()))
                    {
                        // Process Attributes
                        ret.Add("S_" + strXPath,
                            (sortInfo.IsSortAscending ? "1" : "0"));
                    }
                    else
                    {
                        // Process Internals
                        ret.Add("T_" + strXPath,
                            (sortInfo.IsSortAscending ? "1" : "0"));
                    }
                }
            }
            else
            {
                // Definitions that are neither entity nor case queries are rejected before any
                // paging keys are added.
                throw new Exception("Unsupported query type: " + definition.GetType().Name);
            }
            // Page Item & Page item size
            AddPropertiesPageAndSize(definition, ret);

            return ret;
        }

        #endregion

        /// <summary>
        /// Adds a prefix to an xpath (for advanced queries)
        /// </summary>
        /// <param name="xpath">Xpath string value ex: P_idFather</param>
        /// <param name="prefix">prefix string value ex: EXACT</param>
        /// <returns>xpath with prefix ex: EXACT__P_idFather</returns>
        private string AddPrefixToXPath(string xpath, string prefix)
        {
            // An internal key keeps its I_ marker in front: I_X with prefix APPROX becomes
            // I_APPROX__X, while P_idFather becomes APPROX__P_idFather.
            if (xpath.StartsWith("I_"))
            {
                xpath = xpath.Substring(2, xpath.Length - 2);
                xpath = "I_" + prefix + "__" + xpath;
            }
            else
            {
                xpath = prefix + "__" + xpath;
            }

            return xpath;
        }

        /// <summary>
        /// Adds the between parameters.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="param">The param.</param>
        private void AddBetweenParameters(NameValueCollection values, QueryParameter param)
        {
            // The key is mapped without the prefix flag, while internality is tested on the raw
            // xpath to choose I_FROM__/I_TO__ over FROM__/TO__. A NullRangeSearchParameter bound
            // is omitted, so a range on P_amount from 10 with no upper bound adds only
            // FROM__P_amount=10.
            string key = MapInternalXPaths(param.XPath, false);
            BetweenParameter range = (BetweenParameter)param;
            if (!IsInternalXPath(param.XPath))
            {
                if (!(range.FromValue is NullRangeSearchParameter))
                {
                    values.Add("FROM__" + key, range.FromValue.ToString());
                }

                if (!(range.ToValue is NullRangeSearchParameter))
                {
                    values.Add("TO__" + key, range.ToValue.ToString());
                }
            }
            else
            {
                if (!(range.FromValue is NullRangeSearchParameter))
                {
                    values.Add("I_FROM__" + key, range.FromValue.ToString());
                }

                if (!(range.ToValue is NullRangeSearchParameter))
                {
                    values.Add("I_TO__" + key, range.ToValue.ToString());
                }
            }
        }

        /// <summary>
        /// Maps the internal X paths.
        /// </summary>
        /// <param name="xPath">The x path.</param>
        /// <param name="addPrefix">if set to <c>true</c> [add prefix].</param>
        /// <returns></returns>
        private string MapInternalXPaths(string xPath, bool addPrefix = true)
        {
            // Validation runs first, so a rejected xpath throws even if the manager could map it;
            // unrecognized xpaths are returned unchanged.
            AssertInvalidXPaths(xPath);
            EQueryEngineInternalParam enumInternalXpaths;
            if (!QueryEngineInternalXPathManager.TryGetParam(xPath, out enumInternalXpaths))
            {
                return xPath;
            }
            return QueryEngineInternalXPathManager.GetInternalXPath(enumInternalXpaths, addPrefix);
        }

        private bool IsInternalXPath(string xPath)
        {
            EQueryEngineInternalParam _;
            return QueryEngineInternalXPathManager.TryGetParam(xPath, out _);
        }

        private void AssertInvalidXPaths(string xPath)
        {
            // These names are matched exactly and case-sensitively. Any xpath starting with I_ is
            // also rejected, so callers must use the form that QueryEngineInternalXPathManager
            // recognizes.
            var invalidXPaths = new List<string>() { "h_pageSize", "pag" };
            if (invalidXPaths.Contains(xPath))
            {
                throw new Exception(string.Format("QueryEngine Error - QueryParameter: '{0}' is not longer valid for Querying", xPath));
            }

            if (xPath.StartsWith("I_"))
            {
                throw new Exception(string.Format("QueryEngine Error - QueryParameter: '{0}' is not longer valid for Querying", xPath));
            }
        }

        private void AddPropertiesPageAndSize(QueryDefinition entQuery, NameValueCollection values)
        {
            // The page size is added only when no h_pageSize key exists and a size is configured;
            // pag is added from the configured page unless that key is already present.
            if (values.Get("h_pageSize") == null && entQuery.Configuration.PageSize != null)
            {
                values.Add("h_pageSize", entQuery.Configuration.PageSize.Value.ToString());
            }

            if (values.Get("pag") == null)
            {
                values.Add("pag", entQuery.Configuration.Page.ToString());
            }
        }

        /// <summary>
        /// Replace Occurence of Id into the sip context
        /// </summary>
        /// <param name="orig">Orig.</param>
        /// <param name="replaceWith">Replace with.</param>
        private string replaceId(string orig, string replaceWith)
        {
            // Each pass replaces the first token exactly equal to id with replaceWith and then
            // rescans, because the replacement shifts the indices of later matches. Tokens include
            // dots, so a.id or idCase are never replaced. Example: with replaceWith pk, 'id > 5 or
            // id < 2' becomes 'pk > 5 or pk < 2' after two replacements.
            MatchCollection matches = RegExpressionId.Matches(orig);

            string res = orig;
            bool another = false;
            do
            {
                another = false;
                foreach (Match m in matches)
                {
                    if (m.Value.Equals("id"))
                    {
                        System.Text.StringBuilder newres = new System.Text.StringBuilder();

                        newres.Append(res.Substring(0, m.Index));
                        newres.Append(replaceWith);
                        newres.Append(res.Substring(m.Index + "id".Length));

                        res = newres.ToString();
                        another = true; //We have replaced one _id, but the other keys may have _id words ... look again
                        break;
                    }
                }
                if (another)
                {
                    matches = RegExpressionId.Matches(res);
                }
            } while (another); //Repeat the replacement while we are finding and replacing the keyword with the SIP
            return res;
        }

        private void parseAdditionalWhereClause(EntityQueryDefinition entQuery)
        {
            // A null or empty clause is normalised to null, so the caller adds no
            // h_additionalWhereClause key.
            string addQuery = entQuery.AdditionalWhereClause == null ? "" : entQuery.AdditionalWhereClause;
            if (string.IsNullOrEmpty(addQuery))
            {
                entQuery.AdditionalWhereClause = null;
                return;
            }

            EntityManager.CEntity entity = EntityManager.CEntityManager.GetEntity(entQuery.IdEntity);

            var lexer = new whereLexer(new Antlr.Runtime.ANTLRStringStream(addQuery));
            var parser = new whereParser(new Antlr.Runtime.CommonTokenStream(lexer));

            try
            {
                // eval must run before Literals is read, because it fills parser.Literals with the
                // field references found in the clause.
                parser.eval();

                foreach (string literal in parser.Literals)
                {
                    string lit = literal;
                    // A trailing .id is dropped and only the first dotted segment is checked
                    // against the entity's attributes, but the full literal is what gets added.
                    // Example: customer.id checks attribute customer and, if that attribute exists
                    // and customer.id is not already an output, adds customer.id as an output
                    // xpath. A bare id is skipped.
                    if (lit.EndsWith(".id"))
                    {
                        lit = lit.Substring(0, literal.Length - 3);
                    }
                    if (!lit.Equals("id", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] entityCheck = lit.Split('.');
                        if (entityCheck.Length > 1)
                        {
                            lit = entityCheck[0];
                        }

                        if (!entQuery.OutputXPaths.Contains(literal) && entity.Attributes.Contains(lit))
                        {
                            entQuery.AddOutputXPaths(literal);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(entQuery.AdditionalWhereClause))
                {
                    // After the outputs are collected, standalone id tokens in the clause are
                    // replaced with the entity's surrogate key.
                    entQuery.AdditionalWhereClause = replaceId(entQuery.AdditionalWhereClause, entity.SurrogateKey);
                }
            }
            catch (Antlr.Runtime.RecognitionException exp)
            {
                // Parse errors are rethrown as a plain Exception that carries only the ANTLR
                // message.
                throw new Exception(exp.Message);
            }
        }

        /// <summary>
        /// Upper-case names of internal case columns. ProcessQueryDefinition upper-cases xpaths
        /// before checking them here, so an xpath matches whatever its letter case.
        /// </summary>
        List<string> AllInternals = new List<string> { "IDCASE", "RADNUMBER", "IDWFCLASS", "PROCESSSTATE", "TASKSTATE", "CREATIONDATE", "EXPIRYDATE", "EXPIREDDAYS", "EXTENDEDEXPIRYDATE",
                                                        "TASKCREATIONDATE", "SOLUTIONDATE", "IDAPPLICATION", "IDCATEGORY", "IDTASK", "IDTASK_ID", "IDPREVTASK", "IDUSER", "USERLOGINNAME",
                                                        "USERFULLNAME", "USERPOSITION", "USERROLE", "USERSKILL", "USERLOCATIONS", "USERLOCATION",
                                                        "IDCREATOR", "CREATORLOGINNAME", "CREATORFULLNAME", "CREATORPOSITION", "IDPREVASSIGNED", "PREVASSIGNEDLOGINNAME",
                                                        "PREVASSIGNEDFULLNAME", "PREVASSIGNEDPOSITION", "USERS", "WISOLUTIONDATE", "TASKTYPES", "ANCESTORPATH", "ORGANIZATION",
                                                        "IDWORKITEM", "ATRISKTIMEMIN","GUIDADHOCPROCESS","GUIDADHOCTASK", "ALLRESULTS", "WFCLSNAME", "WFCLSDISPLAYNAME"
                                                        };
    }
}
