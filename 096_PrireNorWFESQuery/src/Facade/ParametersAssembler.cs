/*
 * Turns a query definition into the flat NameValueCollection the query processors read. Entity
 * definitions contribute the entity id, the row limit, a rewritten extra WHERE clause and filter
 * values. Filter keys carry APPROX__, EXACT__, FROM__ and TO__ prefixes, output columns carry U_
 * and sort columns carry S_. Case definitions contribute simple filters, and they keep a fixed set
 * of general field names out of the U_ and S_ keys, sending those sorts as T_ instead. Both paths
 * finish by adding page size and page number. Parsing the WHERE clause may add output columns to
 * the definition itself, which is why it runs before the output loop.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Text.RegularExpressions;
using Prirenor.Settings;
using PrireNor.Authentication;
using PrireNor.PAL.Util;
using PrireNor.Web.Interfaces.QueryEngine;
using Prirenor.UtilCommon.JSON;
using System.Collections.Generic;
using System.Linq;

using Antlr.Runtime;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.QueryEngine.Model;

namespace PrireNor.WFES.Query.Facade
{
    class ParametersAssembler : IParametersAssembler
    {
        /// <summary>
        /// This matches runs of letters, digits, underscores and dots. A dotted path such as
        /// "customer.id" is therefore one token, and replaceId does not rewrite it.
        /// </summary>
        private static Regex _regExpressionId = new Regex("[a-zA-Z0-9_.]+");
        
        /// <summary>
        /// The collection is shared by ProcessQueryDefinition and AddPropertiesPageAndSize. Each
        /// call to ProcessQueryDefinition replaces it with a new one, so a collection returned
        /// earlier is not changed by a later call.
        /// </summary>
        private NameValueCollection _values;

        public NameValueCollection ProcessQueryDefinition(QueryDefinition _definition)
        {
            _values = new NameValueCollection();

            if (_definition is EntityQueryDefinition)
            {
                EntityQueryDefinition entQuery = (EntityQueryDefinition)_definition;

                _values.Add("h_idEnt", entQuery.IdEntity.ToString());
                // Entity queries always ask for disabled instances to be hidden. The definition
                // has no say in this.
                _values.Add("h_showDisableInstances", "false");

                if (entQuery.MaxRowsAllowed != null)
                    _values.Add("h_maxRowsAllowed", Convert.ToString(entQuery.MaxRowsAllowed.Value));

                // This must run before the WHERE clause is read back and before the output loop.
                // It may set the clause to null, rewrite standalone id tokens in it, and add
                // output XPaths that the U_ loop below then emits.
                parseAdditionalWhereClause(entQuery);
                if (!string.IsNullOrEmpty(entQuery.AdditionalWhereClause))
                    _values.Add("h_additionalWhereClause", entQuery.AdditionalWhereClause);

                foreach (QueryParameter param in entQuery.Parameters)
                {
                    string xpath = param.XPath;

                    if (param is SimpleQueryParam)
                    {
                        SimpleQueryParam paramValue = (SimpleQueryParam)param;

                        object value = paramValue.Value;
                        // "%7B" is the percent-encoding of "{". A value that starts with it is
                        // unescaped and parsed as JSON. If parsing fails, the original,
                        // still-escaped value is used as plain text.
                        if (value != null && value.ToString().IndexOf("%7B") == 0)
                        {
                            value = Uri.UnescapeDataString(value.ToString());
                            try
                            {
                                value = new JSONObject(value.ToString());
                            }
                            catch
                            {
                                value = paramValue.Value;
                            }
                        }

                        JSONObject valueJsonObject = value as JSONObject;
                        string paramValueString = null;

                        if (valueJsonObject != null)
                        {
                            // A JSON value is taken as a business key. The filter value becomes
                            // the surrogate key of the entity that key finds.
                            paramValueString = Convert.ToString(SerializationUtil.GetEntityByBusinessKey(valueJsonObject).SurrogateKeyValue);
                        }
                        else
                        {
                            // A null value becomes an empty string, so no filter is added for it.
                            paramValueString = value == null ? "" : value.ToString();
                        }

                        // Approximate parameters always get the APPROX__ prefix. EXACT__ is added
                        // only for exact parameters whose XPath already starts with "P_"; other
                        // exact parameters keep their bare XPath.
                        if (param is ApproxQueryParam)
                        {
                            xpath = "APPROX__" + xpath;
                        }
                        else if (xpath.StartsWith("P_") && param is ExactQueryParam)
                        {
                            xpath = "EXACT__" + xpath;
                        }

                        // Empty values add no key at all. For example, an approximate parameter on
                        // "name" with value "ab" gives APPROX__name=ab. A full-like parameter with
                        // the same value gives name=%ab.
                        if ((paramValueString).Length > 0)
                        {
                            if (param is FullLikeQueryParam)
                                paramValueString = "%" + paramValueString;

                            _values.Add(xpath, paramValueString);
                        }
                    }
                    else if (param is BetweenParameter)
                    {
                        BetweenParameter betweenParam = (BetweenParameter)param;
                        // A between parameter always adds both bounds, even though the two keys
                        // share the same XPath.
                        _values.Add("FROM__" + xpath, betweenParam.FromValue.ToString());
                        _values.Add("TO__" + xpath, betweenParam.ToValue.ToString());
                    }
                    else
                    {
                        // Parameters that are neither simple nor between stop the whole assembly.
                        throw new Exception("Unsupported parameter type: " + param.GetType().Name);
                    }
                }

                // Add output columns
                foreach (string xpath in entQuery.OutputXPaths)
                {
                    // Each output XPath becomes U_<xpath>=1. This includes any that were added
                    // while parsing the WHERE clause.
                    _values.Add("U_" + xpath, "1");
                }

                // Add sorting info
                foreach (QuerySortInfo sortInfo in entQuery.SortInfo)
                {
                    // Sort direction is encoded as "1" for ascending and "0" for descending.
                    _values.Add("S_" + sortInfo.Xpath, sortInfo.IsSortAscending ? "1" : "0");
                }
            }
            else if (_definition is CaseQueryDefinition)
            {
                // These upper-case names are the case query's general fields. Output and sort
                // XPaths are compared against them after ToUpper, so a lower-case "radnumber" also
                // counts.
                List<string> generalParams = new List<string>()
                {
                    "PROCESSSTATE", "RADNUMBER", "CASCREATIONDATE", "CASSOLUTIONDATE",
                    "FROM__CREATIONDATE", "TO__CREATIONDATE", "FROM__EXPIRYDATE", "TO__EXPIRYDATE",
                    "EXPIREDDAYS", "USERS", "IDWFCLASS", "IDAPPLICATION", "IDCATEGORY", "IDTASK"
                };

                CaseQueryDefinition caseQuery = (CaseQueryDefinition)_definition;
                // Only simple parameters are read here. Any other parameter type in a case query
                // is skipped without an error.
                foreach (QueryParameter param in caseQuery.Parameters)
                {
                    if (param is SimpleQueryParam)
                    {
                        SimpleQueryParam paramValue = (SimpleQueryParam)param;
                        // A null value becomes an empty string, so no filter is added for it.
                        string valStr = paramValue.Value == null ? "" : paramValue.Value.ToString();
                        string xpath = paramValue.XPath;

                        if (param is ApproxQueryParam)
                        {
                            xpath = "APPROX__" + xpath;
                        }

                        if ((valStr).Length > 0)
                        {
                            if (param is FullLikeQueryParam)
                                valStr = "%" + valStr;

                            _values.Add(xpath, valStr);
                        }
                    }
                }

                // Add output columns
                foreach (string xpath in caseQuery.OutputXPaths)
                {
                    // General fields are never requested as U_ output columns.
                    if (!generalParams.Contains(xpath.ToUpper()))
                    {
                        _values.Add("U_" + xpath, "1");
                    }
                }

                // Add sorting info
                foreach (QuerySortInfo sortInfo in caseQuery.SortInfo)
                {
                    // Sorting on a general field uses a T_ key and any other field uses S_. For
                    // example, an ascending sort on "RadNumber" gives T_RadNumber=1.
                    if (!generalParams.Contains(sortInfo.Xpath.ToUpper()))
                    {
                        _values.Add("S_" + sortInfo.Xpath, sortInfo.IsSortAscending ? "1" : "0");
                    }
                    else
                    {
                        _values.Add("T_" + sortInfo.Xpath, sortInfo.IsSortAscending ? "1" : "0");
                    }
                }
            }
            else
            {
                throw new Exception("Unsupported query type: " + _definition.GetType().Name);
            }

            // This runs for both query types, after their own keys, and adds a value only when the
            // key is not there yet. The page size is added only when the configuration has one,
            // while the page number is always added.
            AddPropertiesPageAndSize(_definition);

            return _values;
        }

        private void AddPropertiesPageAndSize(QueryDefinition entQuery)
        {
            if (_values.Get("h_pageSize") == null && entQuery.Configuration.PageSize.HasValue)
                _values.Add("h_pageSize", entQuery.Configuration.PageSize.Value.ToString());

            if (_values.Get("pag") == null)
                _values.Add("pag", entQuery.Configuration.Page.ToString());
        }

        /// <summary>
        /// Rewrites every token that is exactly "id" into replaceWith, one at a time. After each
        /// replacement it matches the text again, because the old match indexes no longer fit. For
        /// example, "id = 5 or id = 7" with replaceWith "K" becomes "K = 5 or id = 7" and then "K =
        /// 5 or K = 7". Tokens such as "Id" or "order.id" are left as they are.
        /// </summary>
        private string replaceId(string orig, string replaceWith)
        {
            MatchCollection identifiers = _regExpressionId.Matches(orig);

            string result = orig;
            bool more = false;
            do
            {
                more = false;
                foreach (Match m in identifiers)
                {
                    if (m.Value.Equals("id"))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(result.Substring(0, m.Index));
                        sb.Append(replaceWith);
                        sb.Append(result.Substring(m.Index + "id".Length));
                        result = sb.ToString();
                        more = true;
                        break;
                    }
                }

                if (more)
                {
                    identifiers = _regExpressionId.Matches(result);
                }

            } while (more);

            return result;
        }

        /// <summary>
        /// A null or empty clause is stored as null, so no h_additionalWhereClause key is added.
        /// Otherwise the clause is parsed with the ANTLR lexer and parser over the entity's
        /// attributes, and the literals the parser collects are used to widen the output columns.
        /// </summary>
        private void parseAdditionalWhereClause(EntityQueryDefinition entQuery)
        {
            string whereClause = (entQuery.AdditionalWhereClause == null) ? "" : entQuery.AdditionalWhereClause;

            if (string.IsNullOrEmpty(whereClause))
            {
                entQuery.AdditionalWhereClause = null;
                return;
            }
            CEntity entity = PrireNor.EntityManager.CEntityManager.GetEntity(entQuery.IdEntity);
            whereParser parser =
                    new whereParser(new CommonTokenStream(new whereLexer(new ANTLRStringStream(whereClause))));
            try
            {
                parser.eval();

                foreach (string literal in parser.Literals)
                {
                    string literalTemp = literal;
                    // A trailing ".id" is stripped and a bare id is skipped. For example,
                    // "customer.id" becomes "customer", and "customer.name" keeps its full path
                    // but is checked against the attribute "customer", its first segment.
                    if (literalTemp.EndsWith(".id"))
                    {
                        literalTemp = literalTemp.Substring(0, literalTemp.Length - 3);
                    }
                    if (literalTemp.Equals("id", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    string subName = literalTemp;
                    string[] splittedLiteral = literalTemp.Split('.');
                    if (splittedLiteral.Length > 1)
                    {
                        subName = splittedLiteral[0];
                    }

                    // A literal is added as an output XPath only when the entity has an attribute
                    // with that first segment and the XPath is not already an output.
                    if (!entQuery.OutputXPaths.Contains(literalTemp) && entity.Attributes.Contains(subName))
                    {
                        entQuery.AddOutputXPaths(literalTemp);
                    }
                }

                // The surrogate key replaces id only after the output columns have been added. A
                // bare id literal is skipped above, so it never becomes an output column.
                if (!string.IsNullOrEmpty(entQuery.AdditionalWhereClause))
                {
                    entQuery.AdditionalWhereClause = replaceId(entQuery.AdditionalWhereClause, entity.SurrogateKey);
                }
            }
            catch (RecognitionException e)
            {
                // Only the parser's message is kept. The RecognitionException type and its stack
                // are not passed on.
                throw new Exception(e.Message);
            }
        }
    }
}
