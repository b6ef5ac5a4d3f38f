/*
 * Shared base for builders that turn an HTTP request into a query-engine QueryDefinition.
 * Subclasses create the concrete definition and their list of reserved request names. This class
 * reads paging, a JSON filter and a JSON output-column list through a QueryStringHelper. It copies
 * paging into the definition, turns each filter entry into an exact, approximate or range
 * condition, and applies an optional sort column. All steps share the protected fields, so the
 * definition must exist and the request must be read before any Fill step runs.
 */
using System.Collections.Generic;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Services.Rest.Base.Util;
using Prirenor.UtilCommon.JSON;
using PrireNor.Web.Services.Rest.QueryHandler.Model;
using PrireNor.Render.JQuery.View;
using PrireNor.Defs;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.QueryHandler.Controller
{
    abstract class QueryDefinitionBuilder
    {
        #region Inner Properties

        protected int _page;
        protected int _pageSize;
        protected QueryDefinition _queryDefinition;
        /// <summary>
        /// JSON array of filter objects, each with an xpath, an optional operation, and either
        /// value or from/to.
        /// </summary>
        protected string _dynamicFilter;
        /// <summary>
        /// JSON array whose elements are added as output columns through their ToString.
        /// </summary>
        protected string _outputxpath;
        protected HttpContext _context;
        protected List<string> _standardParameters;
        protected QueryStringHelper _builderHelper;
        /// <summary>
        /// May be null; SearchFormEntityQueryDefinitionBuilder passes null here.
        /// </summary>
        protected CCredential _credential;
        FormatUtil formatUtil = new FormatUtil(null, null);
        #endregion Inner Properties

        internal QueryDefinitionBuilder(HttpContext context, CCredential credential)
        {
            _context = context;
            _credential = credential;
            _builderHelper = new QueryStringHelper(context);
        }

        #region Properties

        public QueryDefinition QueryDefinition
        {
            get { return _queryDefinition; }
        }

        public int Page
        {
            get { return _page; }
        }

        public int PageSize
        {
            get { return _pageSize; }
        }

        #endregion

        #region Abstract methods

        internal abstract void BuildStandardParameters();

        /// <summary>
        /// Must assign _queryDefinition, because every later step writes into it.
        /// </summary>
        internal abstract void BuildQueryDefinition();

        #endregion

        #region Common methods to build a case definition

        /// <summary>
        /// Get the inputs from HTTP request and filter the non standard ones
        /// </summary>
        internal virtual void ExtractDefinitionData()
        {
            // Defaults are page 1, pageSize 10, and an empty filter and output list; an override
            // that skips this base call must set these fields itself.
            _page = _builderHelper.GetHttpValue("page", false, 1).Value;
            _pageSize = _builderHelper.GetHttpValue("pageSize", false, 10).Value;
            _dynamicFilter = _builderHelper.GetHttpValue("filter", false, string.Empty);
            _outputxpath = _builderHelper.GetHttpValue("outputxpath", false, string.Empty);
        }

        /// <summary>
        /// Fills the query definition
        /// </summary>
        internal virtual void FillQueryDefinitionModel()
        {
            // Only paging is copied here; subclass overrides call this first and then add their
            // own conditions.
            _queryDefinition.Configuration.PageSize = _pageSize;
            _queryDefinition.Configuration.Page = _page;
        }

        internal void FillDynamicFilter()
        {
            if (!string.IsNullOrEmpty(_dynamicFilter))
            {
                // Only the presence of p_allowFullSearch is checked, not its value.
                bool allowFullSearch = _builderHelper.GetHttpValue("p_allowFullSearch", false) != null;
                JSONArray ja = new JSONArray(_dynamicFilter);
                for (int i = 0; i < ja.length(); i++)
                {
                    JSONObject jso = ja.getJSONObject(i);
                    // An entry is processed only when its first key is xpath, in any letter case;
                    // other objects are skipped without error. Example:
                    // {"xpath":"a/b","value":"x"} becomes the exact condition a/b = x, since the
                    // operation defaults to EQUALS.
                    if (jso.names().length() > 0 && jso.names().get(0).ToString().Equals("xpath", System.StringComparison.OrdinalIgnoreCase))
                    {
                        string xpath = jso.get("xpath").ToString();
                        object value = null;

                        var operation = ExpressionOperation.EQUALS;
                        if (jso.has("operation"))
                        {
                            var operationString = jso.getString("operation");
                            // Enum.Parse with this overload is case-sensitive, so the text must
                            // match an ExpressionOperation member name exactly.
                            operation = (ExpressionOperation)System.Enum.Parse(typeof(ExpressionOperation), operationString);
                        }

                        // When full search is allowed, every LIKE becomes FULLLIKE, which passes
                        // true as the last AddApproxSearchParameter argument.
                        if (operation.Equals(ExpressionOperation.LIKE) && allowFullSearch)
                        {
                            operation = ExpressionOperation.FULLLIKE;
                        }

                        switch (operation)
                        {
                            case ExpressionOperation.EQUALS:
                                string valueString = System.Convert.ToString(jso.get("value"));
                                // The value is URL-unescaped first, so %7B becomes { and is then
                                // treated as a JSON business key handed to
                                // ProcessJSONBusinessKeyValue; any other value stays a plain
                                // string.
                                valueString = System.Uri.UnescapeDataString(valueString);
                                if (valueString != null && valueString.IndexOf("{") == 0)
                                {
                                    value = formatUtil.ProcessJSONBusinessKeyValue(valueString);
                                }
                                else
                                {
                                    value = valueString;
                                }
                                _queryDefinition.AddExactSearchParameter(xpath, value);
                                break;
                            case ExpressionOperation.LIKE:                                
                                // LIKE and FULLLIKE pass the raw JSON value without unescaping.
                                value = jso.get("value");
                                _queryDefinition.AddApproxSearchParameter(xpath, value, false);
                                break;
                            case ExpressionOperation.FULLLIKE:
                                value = jso.get("value");
                                _queryDefinition.AddApproxSearchParameter(xpath, value, true);
                                break;
                            case ExpressionOperation.BETWEEN:
                                // BETWEEN reads from and to instead of value.
                                var from = jso.get("from");
                                var to = jso.get("to");
                                _queryDefinition.AddBetweenParameter(xpath, from, to);
                                break;
                            default:
                                // Any ExpressionOperation member other than the four above ends
                                // the request with a 400 error.
                                throw new PrireNor.Defs.BaseHandlerException(400, "Invalid parameter operation");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add the columns to be retrieved as results
        /// </summary>
        internal void FillDynamicOutputColumns()
        {
            if (!string.IsNullOrEmpty(_outputxpath))
            {
                // Example: ["a/b","c"] adds output columns a/b and c in that order.
                JSONArray ja = new JSONArray(_outputxpath);
                for (int i = 0; i < ja.length(); i++)
                {
                    object wfOutputParam = ja.get(i);
                    _queryDefinition.AddOutputXPaths(wfOutputParam.ToString());
                }
            }
        }

        /// <summary>
        /// Transform a xpath into an internal parameter represented by MagicFormDefs
        /// </summary>
        /// <param name="columnName">XPath</param>
        /// <returns></returns>
        protected string GetParameterNameFromColumn(string columnName)
        {
            // Removes exactly two leading characters when the name starts with
            // MagicFormDefs.pfxInternal; any other name is returned unchanged.
            if (columnName.StartsWith(MagicFormDefs.pfxInternal))
                columnName = columnName.Substring(2);

            return columnName;
        }

        /// <summary>
        /// Process order parameters
        /// </summary>
        internal void SetSortColumns()
        {
            string order = _builderHelper.GetHttpValue("order", false, "");
            string orderType = _builderHelper.GetHttpValue("orderType", false, "1");

            if (!string.IsNullOrEmpty(order))
            {
                string sortColumn = GetParameterNameFromColumn(order);
                // Only orderType "0" passes true, the same flag AddSearchFormOrder passes for
                // "asc", so the default "1" sorts the other way.
                _queryDefinition.AddSortByColumn(sortColumn, orderType == "0");
            }
        }

        #endregion
    }
}
