/*
 * Copies values produced by one scenario step into its InputParams so later steps can read them.
 * AddMappingParams first runs the data extraction chosen by the scenario's Action. It then walks
 * the action metadata's mapping params, taking each value either from the response through the
 * related out param's Target or from the scenario URL. Last, it writes every extracted value over
 * the results. The instance is a singleton and keeps the chosen extraction in a field that each
 * call replaces.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.AutoTesting.Scenario.Definitions;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Params;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting.Scenario.Builder
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class Mapping : IMapping
    {
        private readonly IDataExtractionFactory _dataExtractionFactory;
        /// <summary>
        /// Overwritten on every GetData call; concurrent calls on the shared instance use the same
        /// field.
        /// </summary>
        private IDataExtraction _dataExtraction;
        private readonly IMetadataProcessor _metadataProcessor;

        public Mapping(IMetadataProcessor metadataProcessor, IDataExtractionFactory dataExtractionFactory)
        {
            _dataExtractionFactory = dataExtractionFactory;
            _metadataProcessor = metadataProcessor;
        }

        private Dictionary<string, RenderDataModel> GetData(ScenarioSectionModel scenario, string response)
        {
            DataExtractionType type;
            // If Action names no DataExtractionType member, type stays at default, the value 0,
            // and that extraction is requested.
            Enum.TryParse(scenario.Action, out type);
            _dataExtraction = ((MapObjectProvider<DataExtractionType, IDataExtraction>)_dataExtractionFactory).GetInstance(type);
            var responseModel = new ResponseModel(response);
            var requestModel = new RequestModel(string.Empty, scenario, null);
            return _dataExtraction.ExtractData(requestModel, responseModel);
        }

        private void AddFromUrl(ScenarioSectionModel scenario, MappingParamModel mapParam, ActionModel actionMetadata)
        {
            var currentURl = scenario.Url;
            var actionUrl = actionMetadata.Url;
            var replaceUrlWithExpress = Regex.Replace(actionUrl, @"\$\$.+\$\$", ".*");
            var isUrlMatch = Regex.Match(currentURl, replaceUrlWithExpress);
            // Takes the first run of digits in the matched text, so "/orders/42/items" yields
            // "42". With no match or no digits the stored value is an empty string.
            var urlParamMatch = Regex.Match(isUrlMatch.Value, @"[0-9]+");
            var value = urlParamMatch.Value;
            scenario.InputParams[mapParam.RelatedFrom] = value;
        }

        private void AddFromResponse(ScenarioSectionModel scenario, ResponseModel response,
            MappingParamModel mapParam, OutParamModel outParamRelated)
        {
            // Here RelatedFrom names an input param whose value is the key to write. With
            // InputParams["k"] = "orderId", the query result goes to InputParams["orderId"], even
            // when it is null. Nothing happens when RelatedFrom is absent.
            if (mapParam.IsXpathKey)
            {
                if (scenario.InputParams.ContainsKey(mapParam.RelatedFrom))
                {
                    var relatedFrom = scenario.InputParams[mapParam.RelatedFrom];
                    var target = outParamRelated.Target;
                    var value = response.Query(target);
                    scenario.InputParams[relatedFrom] = value;
                }
            }
            else
            {
                var key = mapParam.RelatedFrom;
                var target = outParamRelated.Target;
                var value = response.Query(target);
                // A null query result leaves any existing value in place.
                if (value != null)
                    scenario.InputParams[key] = value;
            }
        }

        public void AddMappingParams(ScenarioSectionModel scenario, ResponseModel response)
        {
            var data = GetData(scenario, response.ToString());
            var actionMetadata = _metadataProcessor.GetAction(scenario.Action);
            if (actionMetadata.MappingParams != null)
            {
                foreach (var mapParam in actionMetadata.MappingParams)
                {
                    // Each mapping param must relate to an existing out param; otherwise Find
                    // returns null and the Source check throws. Sources other than RESPONSE and
                    // Url are skipped.
                    var outParamRelated = actionMetadata.OutParams.Find(x => x.Name.Equals(mapParam.RelatedTo));
                    if (outParamRelated.Source == ParamSource.RESPONSE)
                    {
                        AddFromResponse(scenario, response, mapParam, outParamRelated);
                    }
                    else if (outParamRelated.Source == ParamSource.Url)
                    {
                        AddFromUrl(scenario, mapParam, actionMetadata);
                    }
                }
            }
            // Extracted values are written last, so they replace mapped values that have the same
            // key.
            if (data != null)
            {
                foreach (var key in data.Keys)
                {
                    scenario.InputParams[key] = data[key].Values;
                }
            }
        }
    }
}
