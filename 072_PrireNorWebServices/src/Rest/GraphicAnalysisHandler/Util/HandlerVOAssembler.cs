/*
 * Turns request JSON into the analysis objects used by the graphical analysis handler, reading the
 * attribute names defined on JSONValidator. The JSON overload of GetAnalysisData builds
 * dimensions, measures and their aggregation functions, plus an optional stored query id and query
 * key. GetCubeInformation extracts an optional cube name and description. Both read
 * dataAnalyzerInformation and its arrays without null checks, so callers are expected to run the
 * matching JSONValidator checks first.
 */
using System;
using System.Web;

using PrireNor.Web.Services.Rest.GraphicAnalysisHandler.Model.ValueObject;
using PrireNor.UI.Analysis.DataAnalyzer.VO;
using Prirenor.UtilCommon.JSON;

using PrireNor.Web.Services.Rest.ExceptionManagement;
using PrireNor.WFES.Query.GraphicAnalysis;

namespace PrireNor.Web.Services.Rest.GraphicAnalysisHandler.Util
{
    /// <summary>
    /// Handles the assembling of json objects for the calls requests
    /// </summary>
    public class HandlerVOAssembler
    {
        /// <summary>
        /// Sets both fields as given, with no validation.
        /// </summary>
        internal GraphicalAnalysisData GetAnalysisData(string cacheKey, DataAnalyzerQueryInformation analysisInformation)
        {
            GraphicalAnalysisData cube = new GraphicalAnalysisData();
            cube.DataAnalyzerInformation = analysisInformation;
            cube.QueryKey = cacheKey;
            return cube;
        }

        /// <summary>
        /// Returns null when dataAnalyzerInformation has no cubeInformation key, so callers must
        /// treat cube details as optional.
        /// </summary>
        internal CubeInformation GetCubeInformation(JSONObject jsonObject)
        {
            CubeInformation cubeInformation = null;

            // Gets the data analyzer object
            var dataAnalyzer = jsonObject.get(JSONValidator.DATAANALYZERINFORMATION_ATTRIB) as JSONObject;

            // Evaluate if contains cube information
            var hasCubeInformation = dataAnalyzer.has(JSONValidator.CUBEINFORMATION_ATTRIB);
            if (hasCubeInformation)
            {
                cubeInformation = new CubeInformation();
                var jsonCubeInformation = dataAnalyzer.get(JSONValidator.CUBEINFORMATION_ATTRIB) as JSONObject;
                // The as casts give null for a non-string name or description rather than
                // throwing; ValidateSaveCubeJSON checks only that these keys exist.
                cubeInformation.CubeName = jsonCubeInformation.get(JSONValidator.NAME_ATTRIB) as string;
                cubeInformation.CubeDescription = jsonCubeInformation.get(JSONValidator.DESCRIPTION_ATTRIB) as string;
            }

            return cubeInformation;
        }

        internal GraphicalAnalysisData GetAnalysisData(JSONObject jsonObject)
        {
            GraphicalAnalysisData cube = new GraphicalAnalysisData();
            var dataAnalyzer = jsonObject.get(JSONValidator.DATAANALYZERINFORMATION_ATTRIB) as JSONObject;
            DataAnalyzerQueryInformation analysisInfo = new DataAnalyzerQueryInformation();
            // The query object is attached before it is filled, so the loops below populate the
            // object returned with cube.
            cube.DataAnalyzerInformation = analysisInfo;

            // The lists keep the order of the JSON arrays. An empty array adds nothing, and the
            // validator allows that.
            var dimensions = dataAnalyzer.get(JSONValidator.DIMENSIONS_ATTRIB) as JSONArray;

            // Build the dimensions
            for (int i = 0; i < dimensions.length(); i++)
            {
                var jsonDimension = dimensions.get(i) as JSONObject;
                DimensionInfo dimensionInfo = new DimensionInfo();
                dimensionInfo.Dimension = jsonDimension.get(JSONValidator.NAME_ATTRIB) as string;
                analysisInfo.Dimensions.Add(dimensionInfo);
            }

            var measures = dataAnalyzer.get(JSONValidator.MEASURES_ATTRIB) as JSONArray;
            // Build the measures
            for (int j = 0; j < measures.length(); j++)
            {
                JSONObject jsonMeasure = measures.get(j) as JSONObject;
                MeasureInfo measureInfo = new MeasureInfo();
                measureInfo.Measure = jsonMeasure.get(JSONValidator.NAME_ATTRIB) as string;
                var functions = jsonMeasure.get(JSONValidator.FUNCTIONS_ATTRIB) as JSONArray;
                // Build the functions
                for (int k = 0; k < functions.length(); k++)
                {
                    // A non-string entry becomes null, which Enum.Parse rejects, so it ends in the
                    // same exception as an unknown name.
                    string strFunction = functions.get(k) as string;
                    try
                    {
                        // The true flag makes the match ignore case, so a name in any casing maps
                        // to the same member.
                        AggregationFunction function = (AggregationFunction)Enum.Parse(typeof(AggregationFunction), strFunction, true);
                        measureInfo.Functions.Add(function);
                    }
                    catch
                    {
                        // Any parse failure becomes a ServiceArgumentException that drops the
                        // original exception, and the failing measure is not added.
                        throw new ServiceArgumentException("Invalid agregation function");
                    }
                }

                analysisInfo.Measures.Add(measureInfo);
            }

            // Set only when the key is present; otherwise IdStoredQuery keeps whatever the new
            // query object starts with.
            if (dataAnalyzer.has(JSONValidator.IDSTOREDQUERY_ATTRIB))
            {
                int idStoredquery = dataAnalyzer.getInt(JSONValidator.IDSTOREDQUERY_ATTRIB);
                analysisInfo.IdStoredQuery = idStoredquery;
            }

            // The query key sits on the top-level object, not inside dataAnalyzerInformation;
            // without it, QueryKey stays null.
            if (jsonObject.has(JSONValidator.QUERYKEY_ATTRIB))
            {
                var queryKey = jsonObject.getString(JSONValidator.QUERYKEY_ATTRIB);
                cube.QueryKey = queryKey;
            }

            return cube;
        }


    }
}
