/*
 * Turns the output, sort and filter lists of an EntityQueryParameters into one QueryMDParameter
 * per XPath for the query builder. The three passes share one dictionary keyed by the adjusted
 * XPath and run in a fixed order. Outputs create entries with select orders from 100, sorts reuse
 * or add entries and take sort positions, and filters reuse or add entries, force an inner join
 * and attach search criteria from IQueryParameterParser. XPaths are rewritten by walking the
 * IEntityResolver segment by segment. A path ending in a relation gains the related entity's
 * display attribute for output and sorting, and id for filtering.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Defs.QueryEngine;
using PrireNor.EntityManager;
using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query.Facade.Services;

namespace PrireNor.WFES.Query.Engine
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class QueryParametersBuilder : IQueryParametersBuilder
    {
        private readonly IQueryParameterParser _queryParameterParser;

        public QueryParametersBuilder(IQueryParameterParser queryParameterParser)
        {
            _queryParameterParser = queryParameterParser;
        }

        public List<QueryMDParameter> BuildQueryParams(EntityQueryParameters queryParameters, IEntityResolver resolver, ICredential credential)
        {
            // Keys compare case-insensitively, so "Name" and "name" share one parameter. The order
            // of the returned list follows Dictionary enumeration; the intended positions are
            // carried by SelectOrder and Sorted.SortOrder.
            var parameters = new Dictionary<string, QueryMDParameter>(System.StringComparer.InvariantCultureIgnoreCase);
            var outputOrder = ProcessOutputXPaths(queryParameters, resolver, ref parameters);

            ProcessSortedXPaths(queryParameters, resolver, outputOrder, ref parameters);

            ProcessFiltersForXPaths(queryParameters, resolver, ref parameters, credential);

            return parameters.Values.ToList();
        }

        private static int ProcessOutputXPaths(EntityQueryParameters queryParameters, IEntityResolver resolver, ref Dictionary<string, QueryMDParameter> parameters)
        {
            // Output columns are numbered from 100, while filter-only parameters get 0. The next
            // free number is returned so that sort-only columns continue the sequence.
            int outputOrder = 100;
            foreach (var outputElement in queryParameters.OutputXPaths)
            {
                if (string.IsNullOrWhiteSpace(outputElement.XPath))
                {
                    throw new System.Exception("Can not process Query: XPath is empty");
                }

                var queryParameter = new QueryMDParameter
                    {
                        XPath = AdjustXPath(outputElement.XPath, resolver),
                        ColumnHeader = outputElement.Title,
                        DoInnerJoin = false,
                        SelectOrder = outputOrder++,
                        OriginalXPath = outputElement.XPath
                    };

                // A repeated output whose adjusted key is taken is stored again under its raw
                // XPath. For example, "Customer" listed twice with display attribute "Name" goes
                // first under "Customer.Name" and then under "Customer", both with XPath
                // "Customer.Name". When both keys are taken the output is dropped, but outputOrder
                // has still advanced.
                if (!parameters.ContainsKey(queryParameter.XPath))
                {
                    parameters.Add(queryParameter.XPath, queryParameter);
                }
                else if (!parameters.ContainsKey(outputElement.XPath))
                {
                    parameters.Add(outputElement.XPath, queryParameter);
                }
            }
            return outputOrder;
        }

        private static void ProcessSortedXPaths(EntityQueryParameters queryParameters, IEntityResolver resolver, int outputOrder, ref Dictionary<string, QueryMDParameter> parameters)
        {
            // Sort positions start at 1 and advance only when a position is assigned.
            int sortOrder = 1;

            foreach (var sorting in queryParameters.SortedXPaths)
            {
                if (string.IsNullOrWhiteSpace(sorting.Xpath))
                {
                    throw new System.Exception("Can not process Query: XPath is empty");
                }

                QueryMDParameter parameter;
                var adjustedXPath = AdjustXPath(sorting.Xpath, resolver);

                // A sort on an XPath not in the output becomes an extra select column numbered
                // after the outputs. For example, outputs 100 to 102 followed by a sort-only
                // column give it 103.
                if (!parameters.ContainsKey(adjustedXPath))
                {
                    parameter = new QueryMDParameter
                        {
                            XPath = adjustedXPath,
                            DoInnerJoin = false,
                            SelectOrder = outputOrder++
                        };
                    parameters.Add(adjustedXPath, parameter);
                }
                else
                {
                    parameter = parameters[adjustedXPath];
                }

                // Only the first sort on a parameter counts. Sorts A asc, B desc, A desc give A
                // position 1 ascending and B position 2, and the third sort is ignored.
                if (parameter.Sorted == null)
                {
                    parameter.Sorted = new SortConfiguration
                        {
                            SortOrder = sortOrder++,
                            SortAscending = sorting.IsSortAscending
                        };
                }
            }
        }

        private void ProcessFiltersForXPaths(EntityQueryParameters queryParameters, IEntityResolver resolver, ref Dictionary<string, QueryMDParameter> parameters, ICredential credential)
        {
            // Keyed by the raw filter XPath using Hashtable's default, case-sensitive string
            // equality. A value is either the first non-range filter for that XPath or an
            // object[2] holding the merged from and to bounds, with null marking an open end.
            var usedParameters = new Hashtable();

            QueryMDParameter queryParameter;
            foreach (var queryFilter in queryParameters.Filters)
            {
                if (string.IsNullOrWhiteSpace(queryFilter.XPath))
                {
                    throw new System.Exception("Can not process Query: XPath is empty");
                }

                if (queryFilter is BetweenParameter)
                {
                    // A later range on the same XPath changes one bound: its To value when that is
                    // set, otherwise its From value. For example, stored {10, null} plus a range
                    // with only To 20 gives {10, 20}. If the stored value is a non-range filter,
                    // the object[] cast throws InvalidCastException.
                    if (usedParameters.Contains(queryFilter.XPath))
                    {
                        var range = (object[]) usedParameters[queryFilter.XPath];
                        if (!(((BetweenParameter)queryFilter).ToValue is NullRangeSearchParameter))
                        {
                            usedParameters[queryFilter.XPath] = new[] { range[0], ((BetweenParameter)queryFilter).ToValue };
                        }
                        else if (!(((BetweenParameter) queryFilter).FromValue is NullRangeSearchParameter))
                        {
                            usedParameters[queryFilter.XPath] = new[] { ((BetweenParameter) queryFilter).FromValue, range[1] };
                        }
                    }
                    else if (!(((BetweenParameter)queryFilter).FromValue is NullRangeSearchParameter))
                    {
                        // On the first range for an XPath, set ends are stored and
                        // NullRangeSearchParameter ends stay null. A range with both ends unset
                        // matches no branch and adds no filter.
                        usedParameters.Add(queryFilter.XPath, new object[] { ((BetweenParameter)queryFilter).FromValue, null });
                        if (!(((BetweenParameter)queryFilter).ToValue is NullRangeSearchParameter))
                        {
                            ((object[])usedParameters[queryFilter.XPath])[1] = ((BetweenParameter)queryFilter).ToValue;
                        }
                    }
                    else if (!(((BetweenParameter)queryFilter).ToValue is NullRangeSearchParameter))
                    {
                        usedParameters.Add(queryFilter.XPath, new object[] { null, ((BetweenParameter)queryFilter).ToValue });
                        if (!(((BetweenParameter)queryFilter).FromValue is NullRangeSearchParameter))
                        {
                            ((object[])usedParameters[queryFilter.XPath])[0] = ((BetweenParameter)queryFilter).FromValue;
                        }
                    }
                }
                else if (!usedParameters.Contains(queryFilter.XPath))
                {
                    // For other filter types the first one per XPath is kept, and later ones on
                    // the same XPath are dropped.
                    usedParameters.Add(queryFilter.XPath, queryFilter);
                }
            }

            foreach (DictionaryEntry filterXPathParamValue in usedParameters)
            {
                // Filters use AdjustXPathForFilter, so a filter on relation "Customer" keys on
                // "Customer.id" while an output on it keys on "Customer.Name", and the two become
                // separate parameters.
                var adjustedXPath = AdjustXPathForFilter(filterXPathParamValue.Key.ToString(), resolver);

                if (!parameters.ContainsKey(adjustedXPath))
                {
                    // A parameter created here exists only for filtering, so it gets SelectOrder
                    // 0.
                    queryParameter = new QueryMDParameter { XPath = adjustedXPath, SelectOrder = 0 };
                    parameters.Add(adjustedXPath, queryParameter);
                }
                else
                {
                    queryParameter = parameters[adjustedXPath];
                }

                // Every filtered parameter is switched to an inner join, including one shared with
                // an output or a sort.
                queryParameter.DoInnerJoin = true;

                // An array value is a merged range and is rebuilt into a BetweenParameter; any
                // other value is the filter object itself.
                if (filterXPathParamValue.Value.GetType().IsArray)
                {
                    var tmpq = FillValueFilterQueryParam(filterXPathParamValue);
                    queryParameter.SearchFilter = _queryParameterParser.BuildSearchCriteria(resolver, queryParameter,
                                                                                            tmpq,
                                                                                            queryParameters.CultureInformationIn,
                                                                                            credential);
                }
                else
                {
                    var tmpq = FillValueFilterQueryParam(queryParameter, filterXPathParamValue.Value);
                    queryParameter.SearchFilter = _queryParameterParser.BuildSearchCriteria(resolver, queryParameter,
                                                                                            tmpq,
                                                                                            queryParameters.CultureInformationIn, credential);
                }
            }
        }

        /// <summary>
        /// Null bounds here are the open ends left by the range merging above.
        /// </summary>
        private static BetweenParameter FillValueFilterQueryParam(DictionaryEntry range)
        {
            return new BetweenParameter
                {
                    XPath = range.Key.ToString(), 
                    FromValue = ((object[])range.Value)[0], 
                    ToValue = ((object[])range.Value)[1]
                };
        }

        private static QueryParameter FillValueFilterQueryParam(QueryMDParameter curParam, object value)
        {
            // Returns the value when it matches one of the listed types and null otherwise. That
            // null is then passed on to BuildSearchCriteria.
            QueryParameter paramQueryFilter = null;
            
            // is ExactQueryParam?
            if (value is ExactQueryParam)
            {
                paramQueryFilter = (ExactQueryParam)value;
            }
            else if (value is FullLikeQueryParam) 
            {
                //is FullLikeQueryParam?
                paramQueryFilter = (ApproxQueryParam)value;
            }
            else if (value is ApproxQueryParam)
            {
                // is ApproxQueryParam?
                paramQueryFilter = (ApproxQueryParam)value;
            }
            else if (value is IsNullQueryParam)
            {
                // is IsNullQueryParam?
                paramQueryFilter = (IsNullQueryParam)value;
            }
            else if (value is IsNotNullQueryParam)
            {
                // is IsNotNullQueryParam?
                paramQueryFilter = (IsNotNullQueryParam)value;
            }
            else if (value is WildcardQueryParam)
            {
                // is WildcardQueryParam?
                paramQueryFilter = (WildcardQueryParam)value;
            }
            else if (value is NotExactQueryParam)
            {
                // is NotExactQueryParam?
                paramQueryFilter = (NotExactQueryParam)value;
            }
            else if (value is NotExactOrNullQueryParam)
            {
                // is NotExactOrNullQueryParam?
                paramQueryFilter = (NotExactOrNullQueryParam)value;
            }
            return paramQueryFilter;
        }        

        private static string AdjustXPath(string xPath, IEntityResolver resolver)
        {
            // The root "id" XPath, in any letter case, is returned unchanged.
            if (string.Equals(xPath, "id", System.StringComparison.OrdinalIgnoreCase))
            {
                return xPath;
            }
            
            string displayAttribute;
            // For example, "Order.Customer" ending in a relation whose entity has DisplayAttribute
            // "Name" becomes "Order.Customer.Name". With a blank display attribute it becomes
            // "Order.Customer.id". A path ending in an attribute is left as it is.
            if (IsNeededADisplayAttributeFromXPath(resolver, xPath, out displayAttribute))
            {
                if (!string.IsNullOrWhiteSpace(displayAttribute))
                {
                    return xPath + "." + displayAttribute;

                }                
                return xPath + ".id";
            }
            return xPath;
        }

        private static string AdjustXPathForFilter(string xPath, IEntityResolver resolver)
        {
            if (string.Equals(xPath, "id", System.StringComparison.OrdinalIgnoreCase))
            {
                return xPath;
            }

            // Unlike AdjustXPath, a relation filter always targets the id, never the display
            // attribute.
            if (IsRelationXPath(resolver, xPath))
            {
                return xPath + ".id";                
            }
            return xPath;
        }

        private static bool IsRelationXPath(IEntityResolver resolver, string xPath)
        {
            string lastItemXPath = MoveToLastItemXPath(resolver, xPath);
            var itemType = resolver.GetItemType(lastItemXPath);
            // Only these two relation kinds count; any other item type is treated as a plain path.
            if (itemType == EItemType.ManyToOneRelation || itemType == EItemType.OneToManyRelation)
            {
                return true;
            }
            return false;
        }

        private static bool IsNeededADisplayAttributeFromXPath(IEntityResolver resolver, string xPath, out string displayAttribute)
        {
            // The resolver is left on the parent of the last segment. For a relation it is then
            // moved onto the related entity so that GetEntityMetadata reads that entity's display
            // attribute; the next call's Reset undoes this.
            string lastItemXPath = MoveToLastItemXPath(resolver, xPath);
            
            displayAttribute = null;
            EItemType itemType = resolver.GetItemType(lastItemXPath);
            switch (itemType)
            {
                case EItemType.Attribute:
                    return false;
                case EItemType.ManyToOneRelation:
                case EItemType.OneToManyRelation:
                    resolver.MoveToEntity(lastItemXPath);
                    EntityMetadata relationclass = resolver.GetEntityMetadata();
                    displayAttribute = relationclass.DisplayAttribute;
                    return true;
                default:
                    return false;
            }
        }

        private static string MoveToLastItemXPath(IEntityResolver resolver, string xpath)
        {
            // Reset is required because earlier calls leave the resolver positioned elsewhere;
            // without it the path would be resolved relative to the wrong entity.
            resolver.Reset();
            // Empty segments are dropped, so "A..B" walks A and returns B. A path made only of
            // dots leaves no segments, and xPathItems[0] then throws IndexOutOfRangeException.
            var xPathItems = xpath.Split(new[] { '.' }, System.StringSplitOptions.RemoveEmptyEntries);
            int i = 0;
            for (; i < xPathItems.Length-1; i++)
            {
                var xPathItem = xPathItems[i];
                resolver.MoveToEntity(xPathItem);
            }
            return xPathItems[i];
        }
    }
}
