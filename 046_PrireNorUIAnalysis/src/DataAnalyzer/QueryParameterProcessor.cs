/*
 * Reads query parameters from a NameValueCollection built from a query string: the selected
 * dimensions, the selected measures with their aggregates, per-dimension filters and the cache key
 * for the query. Every method except GetCacheKey is virtual. GetCacheKey resolves the parameter
 * list through CReturnURL before choosing a key.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Prirenor.MD.Services;
using Prirenor.MD.BusinessEntities;
using Prirenor.Authentication;
using PrireNor.UI.Util;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Processor;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    public class QueryParameterProcessor
    {
        public virtual ArrayList ExtractSelectedDimensions(NameValueCollection keyValuesList)
        {
            ArrayList list = new ArrayList();
            string parameterName = "h_Dimensions";
            string[] dimensions = keyValuesList.GetValues(parameterName);
            if (dimensions == null) return list;

            // Only the first value of h_Dimensions is used. It is a comma list, and empty entries,
            // such as the middle one in "A,,B", are dropped.
            foreach (string dimension in dimensions[0].Split(new char[] { ',' }))
            {
                if (dimension.Length > 0)
                {
                    
                    list.Add(dimension);
                }
            }
            return list;
        }

        public virtual NameValueCollection ExtractSelectedMeasures(DataTable dataTable, NameValueCollection keyValuesList)
        {
            NameValueCollection nvcSelectedMeasures = new NameValueCollection();
            DataAnalyzerUtil helper = new DataAnalyzerUtil();
            string parameterName = "h_Measures";
            string[] measuresValues = keyValuesList.GetValues(parameterName);
            if (measuresValues == null) return nvcSelectedMeasures;

            foreach (string measuresString in measuresValues)
            {
                if (measuresString.Length > 0)
                {
                    // Each value is URL-decoded and split on commas. An entry is either
                    // "column__aggregate", such as "Amount__SUM", or "aggregate(column)", such as
                    // "SUM(Amount)". Both forms give key Amount and value SUM, and keys go through
                    // GetSelectedId so that header text becomes its column name.
                    foreach (string sNameValuePair in HttpUtility.UrlDecode(measuresString).Split(new char[] { ',' }))
                    {
                        if (sNameValuePair.Length == 0) continue;
                        // An entry that already holds an '@', or holds "__" twice, splits into
                        // more than two parts and is ignored.
                        string[] valuePair = sNameValuePair.Replace("__", "@").Split(new char[] { '@' });
                        if (valuePair.Length == 2)
                        {
                            nvcSelectedMeasures.Add(helper.GetSelectedId(dataTable, valuePair[0]), valuePair[1]);
                        }
                        else if (valuePair.Length == 1)
                        {
                            valuePair = sNameValuePair.Remove(sNameValuePair.Length - 1,1).Split(new char[] {'('});
                            if (valuePair.Length == 2)
                            {
                                nvcSelectedMeasures.Add(helper.GetSelectedId(dataTable, valuePair[1]), valuePair[0]);
                            }
                            else
                            {
                                // test Measure (COUNT(xxx))
                                string measure = sNameValuePair.Substring(sNameValuePair.IndexOf("("));
                                // With nested brackets, for example "COUNT(A(x))", the text from
                                // the first '(' loses its outer brackets. This gives key "A(x)"
                                // and value "COUNT".
                                measure = measure.Remove(measure.Length - 1, 1).Remove(0, 1);
                                nvcSelectedMeasures.Add( helper.GetSelectedId( dataTable, measure ), valuePair[0]);
                            }
                        }
                    }
                }
            }
            return nvcSelectedMeasures;
        }

        public virtual Hashtable ExtractDimensionsFilters(ArrayList selectedDimensions, NameValueCollection keyValuesList)
        {
            Hashtable htSelectedDimensionsFilters = new Hashtable();
            foreach (string sDimension in selectedDimensions)
            {
                // A filter is kept only for a selected dimension whose h_dimensionfilter_
                // parameter is non-empty, and repeated values come back comma-joined. A dimension
                // listed twice makes Hashtable.Add throw.
                if (sDimension.Length > 0 && keyValuesList["h_dimensionfilter_" + sDimension] != null && keyValuesList["h_dimensionfilter_" + sDimension].Length > 0)
                {
                    htSelectedDimensionsFilters.Add(sDimension, keyValuesList["h_dimensionfilter_" + sDimension]);
                }
            }
            return htSelectedDimensionsFilters;
        }

        public string GetCacheKey(NameValueCollection keyValuesList, IQueryProcessorFacade queryProcessorFacade, int idUser)
        {
            var analyzer = new CDataAnalyzer();
            var returnUrlService = new PrireNor.Render.Util.CReturnURL();
            string sCacheKey;
            string sUrl = "";
            keyValuesList = returnUrlService.ResolveParameterList(keyValuesList, ref sUrl);
            // A URL returned by ResolveParameterList wins over the key the facade builds from the
            // parameters and user id. An explicit h_CacheKey beats both, with its commas turned
            // back into '&' separators.
            sUrl = sUrl.Length > 0 ? sUrl : queryProcessorFacade.GetCacheQueryStringKey(keyValuesList, idUser);
            sCacheKey = keyValuesList["h_CacheKey"] != null ? keyValuesList["h_CacheKey"].Replace(",", "&") : sUrl;
            // The key "a=1" becomes "a=1&I_ALLRESULTS=1". A key that already contains I_ALLRESULTS
            // anywhere is left as it is.
            if (!sCacheKey.Contains("I_ALLRESULTS"))
            {
                sCacheKey = sCacheKey + "&I_ALLRESULTS=1";
            }
            return sCacheKey;
        }
    }
}
