/*
 * Builds one scenario request section from a received response. The response data goes in as the
 * xmlData form parameter. The URL is cut down to the part that matches the action's metadata URL
 * pattern, and the caller's request counter is advanced. Mapping parameters are then added from
 * the response text, and the action's build operations run against it. The result is a
 * single-element list.
 */
using Prirenor.AutoTesting.Scenario.Builder;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Operations;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class SoapRequestBuilder : IBuilder
    {
        private readonly IMapping _mapping;
        private readonly IAssertionProcessor _assertionProcessor;
        private IMetadataProcessor _actionMetadata;
        private IOperationManager _operationManager;

        public SoapRequestBuilder(IMapping mapping, IAssertionProcessor assertionProcessor, IMetadataProcessor metadataProcessor, IOperationManager operationManager)
        {
            _mapping = mapping;
            _assertionProcessor = assertionProcessor;
            _actionMetadata = metadataProcessor;
            _operationManager = operationManager;
        }

        public List<ScenarioSectionModel> BuildRequest(string taskName, ResponseDataModel response, ref int requestCounter)
        {
            // The response text is rendered once here, and a fresh ResponseModel is built from it
            // for the mapping step and again for the operations step.
            string Response = response.Response.ToString();
            RequestParamsModel parameters = new RequestParamsModel();
            //Build form parameters
            parameters["xmlData"] = response.Data;

            ScenarioSectionModel request = new ScenarioSectionModel(taskName, response.ServiceType, parameters,null, GetRelativeUrl(response.ServiceType, response.Url));
            // Increments the caller's counter through the ref parameter and stamps the new value
            // on the section. For example, a counter of 3 gives this request 4 and leaves the
            // caller at 4 for the next build.
            request.RequestCount = requestCounter = requestCounter+1;

            //Process Mapping
            _mapping.AddMappingParams(request, new ResponseModel(Response));

            //Execute operations
            this.ExecuteOperations(new RequestModel(null, request, null), new ResponseModel(Response));

            List<ScenarioSectionModel> requests = new List<ScenarioSectionModel>() { request };

            return requests;
        }

        private string GetRelativeUrl(string action, string url)
        {
            ActionModel actionMetadata = _actionMetadata.GetAction(action);
            string actionUrl = actionMetadata.Url;
            string pattern = System.Text.RegularExpressions.Regex.Replace(actionUrl, @"\$\$.+\$\$", ".*");
            Match urlMatch = Regex.Match(url, pattern);
            // Returns the matched part of the full URL, or an empty string when the pattern
            // doesn't match.
            return urlMatch.Value;
        }


        #region Privates

        private void ExecuteOperations(RequestModel request, ResponseModel response)
        {
            var action = _actionMetadata.GetAction(request.ScenarioRequest.Action);

            //Execute after-receive response operations
            if (action.BuildOperations != null)
            {
                var operations = action.BuildOperations;
                foreach (var operation in operations)
                {
                    _operationManager.Execute(request, response, operation, null);
                }
            }
        }

        #endregion Privates
    }
}
