/*
 * Checks the shape of analytics request JSON before HandlerVOAssembler reads it, and holds the
 * attribute names both classes use. Every failed check throws a ServiceArgumentException naming
 * the missing or malformed part, so validation stops at the first problem.
 * ValidateDataAnalyzerInformation is the shared core: it requires dataAnalyzerInformation to be an
 * object, then walks its dimensions and measures arrays. ValidateSaveCubeJSON adds cube
 * information and a stored query id, while ValidateExcelReportJSON needs only the core. Only key
 * presence and container types are checked, not plain values.
 */
using PrireNor.Web.Services.Rest.ExceptionManagement;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Web.Services.Rest.GraphicAnalysisHandler.Util
{
    /// <summary>
    /// Validates the consistency of the json objects coming from analytics calls.
    /// </summary>
    internal class JSONValidator
    {
        /// <summary>
        /// JSON keys shared with HandlerVOAssembler; renaming one changes the expected request
        /// format for both reading and validation.
        /// </summary>
        internal const string DIMENSIONS_ATTRIB = "dimensions";
        internal const string MEASURES_ATTRIB = "measures";
        internal const string NAME_ATTRIB = "name";
        internal const string TYPE_ATTRIB = "type";
        internal const string FUNCTIONS_ATTRIB = "functions";
        internal const string CUBEINFORMATION_ATTRIB = "cubeInformation";
        internal const string DESCRIPTION_ATTRIB = "description";
        internal const string IDSTOREDQUERY_ATTRIB = "idStoredQuery";
        internal const string IDCUBE_ATTRIB = "idCube";
        internal const string QUERYKEY_ATTRIB = "queryKey";
        internal const string DISPLAYNAME_ATTRIB = "displayName";
        internal const string MAXVALUE_ATTRIB = "maxValue";
        internal const string MINVALUE_ATTRIB = "minValue";
        internal const string ISTABLECOLUMN_ATTRIB = "isTablecolumn";
        internal const string DATAANALYZERINFORMATION_ATTRIB = "dataAnalyzerInformation";

        /// <summary>
        /// The core check runs first, which guarantees that the get below returns a non-null
        /// object.
        /// </summary>
        public void ValidateSaveCubeJSON(JSONObject jsonObject)
        {
            ValidateDataAnalyzerInformation(jsonObject);

            var dataAnalyzerInformation = jsonObject.get(DATAANALYZERINFORMATION_ATTRIB) as JSONObject;
            ValidateCubeInformation(dataAnalyzerInformation);

            // Only presence is checked here; the value is read later with getInt.
            if (!dataAnalyzerInformation.has(IDSTOREDQUERY_ATTRIB))
                throw new ServiceArgumentException("Invalid json object. Required attribute:idStoredQuery");
        }

        public void ValidateExcelReportJSON(JSONObject jsonObject)
        {
            ValidateDataAnalyzerInformation(jsonObject);
        }

        /// <summary>
        /// For example, {"dataAnalyzerInformation": {"dimensions": [], "measures": []}} passes
        /// because empty arrays skip their loops, while a measure with "functions": [] fails.
        /// </summary>
        public void ValidateDataAnalyzerInformation(JSONObject jsonObject)
        {
            if (!jsonObject.has(DATAANALYZERINFORMATION_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object. Required attribute:dataAnalyzerInformation");
            }

            // A present key holding a non-object, such as a string, gives null through the as cast
            // and is rejected here.
            var dataAnalyzerInformation = jsonObject.get(DATAANALYZERINFORMATION_ATTRIB) as JSONObject;
            if (dataAnalyzerInformation == null)
            {
                throw new ServiceArgumentException("Invalid json object. Invalid json:dataAnalyzerInformation");
            }

            // Dimensions are checked before measures, so a request broken in both reports the
            // dimension error.
            ValidateDimensions(dataAnalyzerInformation);
            ValidateMeasures(dataAnalyzerInformation);
        }

        /// <summary>
        /// Requires cubeInformation to be an object with name and description keys. Their values
        /// are not checked, so a numeric name passes.
        /// </summary>
        private void ValidateCubeInformation(JSONObject jsonObject)
        {
            if (!jsonObject.has(CUBEINFORMATION_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object. Required attribute:cubeInformation");
            }

            var cubeInformation = jsonObject.get(CUBEINFORMATION_ATTRIB) as JSONObject;
            if (cubeInformation == null)
            {
                throw new ServiceArgumentException("Invalid json object. Required json element:cubeInformation");
            }

            if (!cubeInformation.has(NAME_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object (cube). Required attribute:name");
            }

            if (!cubeInformation.has(DESCRIPTION_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object (cube). Required attribute:description");
            }
        }

        private void ValidateMeasures(JSONObject jsonObject)
        {
            if (!jsonObject.has(MEASURES_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object. Required attribute:measures");
            }

            var measures = jsonObject.get(MEASURES_ATTRIB) as JSONArray;
            if (measures == null)
            {
                throw new ServiceArgumentException("Invalid json object. Required json array:measures");
            }

            // Each element must be an object, and the index of a failing element is not reported.
            for (int x = 0; x < measures.length(); x++)
            {
                var measure = measures.get(x) as JSONObject;
                if (measure == null)
                {
                    throw new ServiceArgumentException("Invalid json object (MEASURE).Invalid json object:");
                }

                ValidateMeasure(measure);
            }
        }

        /// <summary>
        /// Unlike dimensions and measures, functions must hold at least one entry. The entries
        /// themselves are checked only when HandlerVOAssembler parses them as AggregationFunction
        /// names.
        /// </summary>
        private void ValidateMeasure(JSONObject measure)
        {
            if (!measure.has(NAME_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object (MEASURE). Required attribute:name");
            }

            if (!measure.has(FUNCTIONS_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object (MEASURE). Required attribute:functions");
            }

            var functions = measure.get(FUNCTIONS_ATTRIB) as JSONArray;
            if (functions == null)
            {
                throw new ServiceArgumentException("Invalid json object(MEASURE). Required json array:functions");
            }

            if (functions.length() == 0)
            {
                throw new ServiceArgumentException("Invalid json object(MEASURE). Required functions:functions");
            }
        }

        /// <summary>
        /// Mirrors ValidateMeasures for the dimensions array, where each element only needs a name
        /// key.
        /// </summary>
        private void ValidateDimensions(JSONObject jsonValue)
        {
            if (!jsonValue.has(DIMENSIONS_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object. Required attribute:dimensions");
            }

            var dimensions = jsonValue.get(DIMENSIONS_ATTRIB) as JSONArray;
            if (dimensions == null)
            {
                throw new ServiceArgumentException("Invalid json object. Required json array:dimensions");
            }

            for (int x = 0; x < dimensions.length(); x++)
            {
                var dimension = dimensions.get(x) as JSONObject;
                if (dimension == null)
                {
                    throw new ServiceArgumentException("Invalid json object: DIMENSION");
                }

                ValidateDimension(dimension);
            }
        }

        private void ValidateDimension(JSONObject dimension)
        {
            if (!dimension.has(NAME_ATTRIB))
            {
                throw new ServiceArgumentException("Invalid json object (DIMENSION). Required attribute:name");
            }
        }
    }
}
