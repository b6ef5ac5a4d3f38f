/*
 * Turns one recorded call into a single scenario section. BuildRequest parses the recorded form
 * data into parameters and derives a relative URL from the action's metadata URL pattern. It then
 * numbers the section from the shared counter, attaches mapping parameters and assertions, and
 * runs the action's build operations. Action metadata is looked up by the record's ServiceType.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Operations;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class SimpleRequestBuilder : IBuilder
    {
        private readonly IMapping _mapping;
        private readonly IAssertionProcessor _assertionProcessor;
        private IMetadataProcessor _actionMetadata;
        private IOperationManager _operationManager;

        public SimpleRequestBuilder(
            IMapping mapping,
            IAssertionProcessor assertionProcessor,
            IMetadataProcessor metadataProcessor,
            IOperationManager operationManager)
        {
            _mapping = mapping;
            _assertionProcessor = assertionProcessor;
            _actionMetadata = metadataProcessor;
            _operationManager = operationManager;
        }

        /// <summary>
        /// Builds the request object from the given string values.
        /// </summary>
        /// <param name="taskName">The taskName of the request</param>
        /// <param name="response">The returned ResponseDataModel from the case creation</param>
        /// <returns>The requestModel with the data loaded</returns>
        public List<ScenarioSectionModel> BuildRequest(string taskName, ResponseDataModel response, ref int requestCounter)
        {
            // Data is parsed as URL-encoded form data, so values arrive decoded.
            var queryString = response.GetRequestParams();
            var relativeUrl = GetRelativeUrl(response.ServiceType, response.Url);

            var scenarioSection = new ScenarioSectionModel(
                                    taskName, 
                                    response.ServiceType,
                                    queryString,
                                    null,
                                    relativeUrl);

            // Pre-increment: a counter passed in as 4 numbers this section 5 and hands 5 back to
            // the caller.
            scenarioSection.RequestCount = ++requestCounter;

            // The record must carry a Response, since it is converted with ToString directly and
            // has no empty fallback.
            var responseModel = new ResponseModel(response.Response.ToString());

            _mapping.AddMappingParams(scenarioSection, responseModel);

            scenarioSection.Assert = _assertionProcessor.Create(response);

            //Operations param is empty because, accordint to operations (none for this kind of actions), does not need it.
            var request = new RequestModel(null, scenarioSection, null);
            ExecuteOperations(request, responseModel);

            List<ScenarioSectionModel> scenarioSectionModels = new List<ScenarioSectionModel> { scenarioSection };

            return scenarioSectionModels;
        }

        /// <summary>
        /// Uses the same placeholder-to-wildcard pattern as the batch builder: everything between
        /// the first and last "$$" becomes ".*", and the match against the recorded URL is
        /// returned. There is no fallback here, so a URL that does not match gives an empty string.
        /// </summary>
        private string GetRelativeUrl(string action, string url)
        {
            /** The metadata of the action */
            var actionModel = _actionMetadata.GetAction(action);
            /** The url of the action, has the following pattern: $$keyword$$, for example: */
            /** "$$API$$/EM_22/TestNewProcInstance_18/TestNewProcInstance_18.asmx" */
            /** We need to create a pattern for any text in between: .\$\$\*.\$\$ */
            var apiPattern = actionModel.Url;
            var validVarRegex = Regex.Replace(apiPattern, @"\$\$.+\$\$", @".*");
            var matchFinder = Regex.Match(url, validVarRegex);

            return matchFinder.Value;
        }

        /// <summary>
        /// Runs each build operation listed in the action's metadata, in order; if there is no
        /// list, nothing runs.
        /// </summary>
        private void ExecuteOperations(RequestModel request, ResponseModel response)
        {
            var actionModel = _actionMetadata.GetAction(request.ScenarioRequest.Action);

            if (actionModel.BuildOperations != null)
            {
                foreach (var operation in actionModel.BuildOperations)
                {
                    _operationManager.Execute(request, response, operation, null);
                }
            }
        }
    }
}
