/*
 * Extracts grid data from a JSON response for a data assert. A request counts as a grid call only
 * when it carries sort, page and rows inputs. The grid render definition for the request's action
 * then names the input that holds the assert key and the JSON path to the value. The result holds
 * at most one entry, keyed by that input's value.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    /// <summary>
    /// Implementation for the Json data extraction
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class ProcessPropertyDataExtractor : IDataExtraction
    {
        private readonly IControlDefinitionService _controlDefinitionService;

        public ProcessPropertyDataExtractor(IControlDefinitionService controlDefinitionService)
        {
            _controlDefinitionService = controlDefinitionService;
        }

        /// <summary>
        /// Extracts the specified data.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <param name="response">The response.</param>
        public Dictionary<string, RenderDataModel> ExtractData(RequestModel request, ResponseModel response)
        {
            // Stays empty whenever GetData returns null, so callers get an empty dictionary rather
            // than null.
            var result = new Dictionary<string, RenderDataModel>();

            RenderDataModel data = GetData(request, response);
            if(data != null)
                result[data.Source] = data;

            return result;
        }

        private RenderDataModel GetData(RequestModel request, ResponseModel response)
        {
            //Currently, ProcessProperty is only retrieved for saving grid ajax calls
            string controlKey = null;

            // All three paging inputs must be present. Any other request skips the definition
            // lookup and yields an empty result.
            if (request.ScenarioRequest.InputParams.ContainsKey("p_sort") &&
                request.ScenarioRequest.InputParams.ContainsKey("p_page") &&
                request.ScenarioRequest.InputParams.ContainsKey("p_rows"))
                controlKey = "grid";

            if (controlKey == null)
                return null;

            // A null definition for this action also ends with an empty result.
            var render = _controlDefinitionService.GetRenderControlDefinition(controlKey, request.ScenarioRequest.Action);

            if (render == null)
                return null;

            //Source = input id, value = input name, based on calback definition inside control definition
            var assertKey = request.ScenarioRequest.InputParams[render.DataSource];

            //Retrieving data for xpath
            string rawJson = response.ToString();
            // The response text must be a JSON object; a malformed or non-object body makes
            // JObject.Parse throw.
            var json = JObject.Parse(rawJson);

            var record = json.SelectToken(render.DataValue);
            

            // A path that matches nothing returns null rather than an entry.
            if (record == null)
                return null;

            // Render settings are copied from the definition, including ExcludeIndex, which Assert
            // uses to skip an array position. Values is the text of the matched token.
            var data = new RenderDataModel()
            {
                RenderType = render.RenderType,
                Type = render.DataType,
                IncludeDataAssert = render.IncludeDataAssert,
                ExcludeIndex = render.ExcludeIndex,
                Source = assertKey,
                Values = record.ToInvariantString()
            };

            return data;
        }
    }
}
