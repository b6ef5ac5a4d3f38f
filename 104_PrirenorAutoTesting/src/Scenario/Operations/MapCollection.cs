/*
 * Builds value maps for collection fields. Execute asks a data extraction, chosen from the
 * request's action name, for the rendered field data. For each field whose type is "collection",
 * it finds the matching JSON array among the request's input params, trying the bare key and then
 * the record and context prefixes. It then pairs the rows of that array with the response rows and
 * stores the resulting dictionary in the var container under the field key.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Definitions;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Operations
{
    [DefaultLifetimeScope(LifetimeScopeType.InstancePerDependency)]
    internal class MapCollection : IOperation
    {
        private readonly IDataExtractionFactoryWrapper _dataExtractionFactory;
        /// <summary>
        /// Replaced on every Execute call, so it only holds the extraction from the latest request.
        /// </summary>
        private IDataExtraction _dataExtraction;
        private readonly IVarContainerTranslator _translator;

        public MapCollection(IDataExtractionFactoryWrapper dataExtractionFactory, IVarContainerTranslator translator)
        {
            _dataExtractionFactory = dataExtractionFactory;
            _translator = translator;
        }

        private void MapData(string xpath, string requestData, string responseData, IVarContainer varContainer)
        {
            var jsonRequest = JArray.Parse(requestData);
            var jsonResponse = JArray.Parse(responseData);

            var reqCount = jsonRequest.Count;
            var respCount = jsonResponse.Count;

            var dictionary = new Dictionary<string, string>();

            // The check runs before any mapping, so a size mismatch adds nothing to the container.
            if (reqCount != respCount)
            {
                throw new ArgumentException(string.Format("Collections should be same size to map. Request data differs from response data for xpath: '{0}'", xpath));
            }

            //Map values
            for (var i = 0; i < respCount; i++)
            {
                // Only the first element of each row is used. For example, request [["A"],["B"]]
                // and response [["1"],["2"]] give {A:1, B:2}; a repeated request value keeps the
                // later response value.
                dictionary[jsonRequest[i][0].ToString()] = jsonResponse[i][0].ToString();
            }

            varContainer.Add(xpath, dictionary, VarType.Execution);
        }

        private Dictionary<string, RenderDataModel> GetControlDefinitionData(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            DataExtractionType dataExtractionType;
            // A failed parse is ignored and leaves the enum's zero value, so an unknown action
            // still gets an extraction of that default kind.
            Enum.TryParse(request.ScenarioRequest.Action, out dataExtractionType);
            _dataExtraction = _dataExtractionFactory.GetInstance( dataExtractionType, varContainer);
            return _dataExtraction.ExtractData(request, response);
        }

        private string GetDataFromRequest(RequestModel request, string xpath, IVarContainer varContainer)
        {
            // The two context values are read through the translator before the key is cut down,
            // because RemovePaths needs them.
            var recordXpath = _translator.TranslateFromContainer("h_recordXPath", request, varContainer);
            var xPathContext = _translator.TranslateFromContainer("h_xpathContext", request, varContainer);

            //There are times when the searched key not contain the whole path because it is only being specified
            //in the contexts, so is needed to remove the path 
            var searchedKey = RemovePaths(xpath, recordXpath, xPathContext);

            // Search the key with no context on the json request
            var value = SearchKeyInRequest(request, searchedKey, null);
            // The bare key is tried first, then the key prefixed with the record xpath, then the
            // key prefixed with the xpath context; the first hit wins.
            if (value != null)
            {
                return value;
            }

            // Search the key with record xpath as context
            value = SearchKeyInRequest(request, searchedKey, "h_recordXPath");
            if (value != null)
            {
                return value;
            }

            // Search the key with xpath context as context
            value = SearchKeyInRequest(request, searchedKey, "h_xpathContext");
            if (value != null)
            {
                return value;
            }

            throw new ArgumentException(string.Format("There should be data related to xpath: '{0}' in the scenario", searchedKey));
        }

        private static string SearchKeyInRequest(RequestModel request, string key, string prefix)
        {
            // With a prefix whose input param holds "Root.Rec", key "Field" becomes
            // "Root.Rec.Field". If that input param is absent, the bare key is looked up again.
            if (prefix != null && request.ScenarioRequest.InputParams.ContainsKey(prefix))
            {
                key = request.ScenarioRequest.InputParams[prefix] + "." + key;
            }

            if (!request.ScenarioRequest.InputParams.ContainsKey(key))
            {
                return null;
            }

            var result = request.ScenarioRequest.InputParams[key];
            return result;
        }

        /// <summary>
        /// Every occurrence of each non-empty path plus a dot is removed, wherever it appears. For
        /// example, "Root.Rec.Field" with paths "Root.Rec" and null gives "Field".
        /// </summary>
        internal string RemovePaths(string input, params string[] paths)
        {
            if (paths == null)
            {
                return input;
            }

            foreach (var path in paths)
            {
                input = !string.IsNullOrEmpty(path) ? input.Replace(path + ".", "") : input;
            }

            return input;
        }

        public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            var mapping = GetControlDefinitionData(request, response, varContainer);

            foreach (var key in mapping.Keys)
            {
                var renderModel = mapping[key];
                // The comparison is exact and case-sensitive, so only fields typed "collection"
                // are mapped.
                if (!renderModel.Type.Equals("collection"))
                {
                    continue;
                }

                // Throws when none of the three lookups finds data, which stops the remaining
                // fields from being mapped.
                var requestData = GetDataFromRequest(request, key, varContainer);
                var xpath = key;
                MapData(xpath, requestData, renderModel.Values, varContainer);
            }
        }
    }
}
