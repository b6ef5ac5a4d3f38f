/*
 * Turns one recorded batch call into one scenario section per action it carried. BuildRequest
 * reads the actions from the "h_actions" form field and the answers from the response array, then
 * pairs each action with its answer by tag. From each pair it builds a ResponseDataModel, and the
 * resulting section gets a relative URL, a number from the shared counter, mapping parameters,
 * assertions and finally the action's build operations. The action metadata is looked up by the
 * upper-cased "h_action" value and supplies both the URL pattern and the operations.
 */
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Operations;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class MultiActionRequestBuilder : IBuilder
    {
        private readonly IMapping _mapping;
        private readonly IAssertionProcessor _assertionProcessor;
        private IOperationManager _operationManager;
        private IMetadataProcessor _actionMetadata;

        public MultiActionRequestBuilder(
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
        /// Runs every build operation listed in the action's metadata, in list order, against the
        /// newly built section and its parsed response. If the metadata has no BuildOperations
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

        /// <summary>
        /// Returns an empty list when the recorded response is not a JSON array, so a non-batch
        /// record yields no sections. requestCounter is shared with the caller and pre-incremented
        /// once per action. For example, passing in 4 with three actions numbers the sections 5, 6
        /// and 7 and leaves the counter at 7.
        /// </summary>
        public List<ScenarioSectionModel> BuildRequest(string taskName, ResponseDataModel data, ref int requestCounter)
        {
            var requestSections = new List<ScenarioSectionModel>();

            if (data.Response.Type == JTokenType.Array)
            {
                var requestData = data.GetRequestParams();
                //loading sent actions via the form data
                var jsonActions = requestData["h_actions"];
                // The field holds a JSON array of action objects. In each one, "h_tag" is used to
                // find its answer and "h_action" names its service type, and all fields except
                // "h_tag" become the action's form data.
                var actions = JArray.Parse(jsonActions);

                //loading the received responses via the body message
                var multiActionResponseData = (JArray)data.Response;

                //the action is composed by the Client's Tag and the information of the action
                foreach (var action in actions.Children())
                {
                    var tag = GetTag(action);
                    var formData = CreateFormDataString(action);
                    var response = GetResponseInfo(tag, multiActionResponseData);
                    var actionData = new ResponseDataModel
                    {
                        Method = data.Method,
                        Data = formData,
                        Response = response,
                        ServiceType = GetServiceType(action)
                    };

                    var relativeUrl = GetRelativeUrl(actionData.ServiceType, data.Url);

                    var scenarioSection = new ScenarioSectionModel(
                                            taskName,
                                            actionData.ServiceType,
                                            actionData.GetRequestParams(),
                                            null,
                                            relativeUrl);

                    scenarioSection.RequestCount = ++requestCounter;

                    // A missing answer (null) becomes an empty string here, which ResponseModel
                    // turns into an empty JSON object.
                    var responseModel = new ResponseModel(actionData.Response?.ToString() ?? string.Empty);

                    _mapping.AddMappingParams(scenarioSection, responseModel);

                    scenarioSection.Assert = _assertionProcessor.Create(actionData);

                    //Operations param is empty because, accordint to operations (none for this kind of actions), does not need it.
                    var request = new RequestModel(null, scenarioSection, null);
                    ExecuteOperations(request, responseModel);

                    requestSections.Add(scenarioSection);
                }
            }

            return requestSections;
        }

        //returns to response of a specific action
        private JToken GetResponseInfo(string tag, IEnumerable<JToken> multiActionResponseData)
        {
            // Re-parses each array element and compares its "tag" value, as text, with the
            // action's "h_tag". The first match wins, so a repeated tag always resolves to its
            // first answer.
            var responseAction = multiActionResponseData
                                .Where(actions => JToken.Parse(actions.ToString()).SelectToken("tag").ToString() == tag)
                                .FirstOrDefault();
            JToken response = null;

            if (responseAction != null)
            {
                var responseInfo = JObject.Parse(responseAction.ToString());
                // Takes "result" and falls back to "error", so a failed action still gets its
                // error payload as its response. An empty value leaves the response null instead
                // of attempting a parse.
                var responseInfoValue = responseInfo.SelectToken("result") ?? responseInfo.SelectToken("error");
                var responseValue = responseInfoValue.ToString();

                if (!string.IsNullOrEmpty(responseValue))
                {
                    response = JToken.Parse(responseValue);
                }
            }

            return response;
        }

        /// <summary>
        /// Copies every field of the action except "h_tag" into URL-encoded form data via
        /// Utils.EncodeFormData. "h_action" stays in, so GetRequestParams on the result still
        /// carries it.
        /// </summary>
        private string CreateFormDataString(JToken action)
        {
            var jactions = (JObject)action;

            var listaction = jactions.ToObject<Dictionary<string, Object>>();

            if (listaction.ContainsKey("h_tag"))
            {
                listaction.Remove("h_tag");
            }

            var formData = Utils.EncodeFormData(listaction);

            return formData;
        }

        //gets the tag of a specific action
        private string GetTag(JToken action)
        {
            var item = (JObject)action;
            var tag = item["h_tag"].ToString();
            return tag;
        }

        //gets the service type of a specific action
        private string GetServiceType(JToken action)
        {
            var item = (JObject)action;
            var type = item["h_action"].ToString().ToUpperInvariant();

            return type;
        }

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
            // When nothing matches, the unresolved metadata URL is returned instead, placeholder
            // included.
            if (!string.IsNullOrEmpty(matchFinder.Value))
            {
                return matchFinder.Value;
            }

            return actionModel.Url;
        }
    }
}
