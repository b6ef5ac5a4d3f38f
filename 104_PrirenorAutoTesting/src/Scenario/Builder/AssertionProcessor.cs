/*
 * Turns a recorded response into workflow assertions. Create hands the response token to
 * CreateWorkFlowAssertions, which asks GetExpectedType for a ResponseType and wraps a single
 * equals check on "type" into an AssertionModel of type Workflow. GetExpectedType reads the token
 * as a JSON object and takes the value of "status" first and "type" second, falling back to
 * ResponseType.Other when neither gives a type.
 */
using System;
using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario.Definitions;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using static Prirenor.AutoTesting.Scenario.Operations.Assert;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Newtonsoft.Json.Linq;

namespace Prirenor.AutoTesting.Scenario.Builder
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AssertionProcessor : IAssertionProcessor
    {
        private readonly IDataExtractionFactory _dataExtractionFactory;

        public AssertionProcessor(IDataExtractionFactory dataExtractionFactory)
        {
            _dataExtractionFactory = dataExtractionFactory;
        }

        private AssertionModel CreateWorkFlowAssertions(JToken responseToken)
        {
            var elements = new List<JObject>();
            var type = GetExpectedType(responseToken).ToString();
            // For an expected type of Other the element is {"equals": {"type": "Other"}}; the
            // check name is the enum member's name in lower case.
            var element = CreateAssertionObject(AssertCheck.Equals, "type", type);
            elements.Add(element);
            return CreateAssertion(elements, AssertType.Workflow);
        }

        private AssertionModel CreateAssertion(IList<JObject> elements, AssertType type)
        {
            AssertionModel assertionModel = null;
            // An empty element list gives null rather than an empty model, so callers have to test
            // for null, as Create does.
            if (elements.Count > 0)
            {
                assertionModel = new AssertionModel { Type = type, Elements = elements };
            }
            return assertionModel;
        }

        private JObject CreateAssertionObject(AssertCheck checkType, string key, string value)
        {
            var element = new JObject
            {
                {
                    checkType.ToString().ToLowerInvariant(), new JObject() {
                        {key, value}
                    }
                }
            };
            return element;
        }

        public ResponseType GetExpectedType(JToken responseToken)
        {
            var result = ResponseType.Other;
            JObject responseObject;
            // Null tokens, arrays and text that does not parse as an object all give Other. The
            // token is serialized and parsed again, so a string token whose text is itself a JSON
            // object is read as that object.
            if (responseToken != null && responseToken.Type != JTokenType.Array && TryParseJObject(responseToken.ToString(), out responseObject))
            {
                if (responseObject["status"] != null || responseObject["type"] != null)
                {
                    // status wins; type is consulted only when status is missing or gives Other.
                    result = SelectType(responseObject, "status");
                    if (result == ResponseType.Other)
                        result = SelectType(responseObject, "type");
                }
            }
            return result;
        }

        private bool TryParseJObject(string json, out JObject jObject)
        {
            bool result = false;
            try
            {
                jObject = JObject.Parse(json);
                result = true;
            }
            catch (Exception)
            {
                jObject = null;
            }
            return result;
        }

        private ResponseType SelectType(JToken responseObject, string type)
        {
            var token = responseObject.SelectToken(type);
            if (token == null)
                return ResponseType.Other;
            return CheckType(token);
        }

        private ResponseType CheckType(IEnumerable<JToken> token)
        {
            ResponseType result;
            // Matching ignores case. When the text names no member, the TryParse result is not
            // checked and result keeps default(ResponseType), the value 0.
            Enum.TryParse(token.Value<string>(), true, out result);
            return result;
        }

        /// <summary>
        /// The list always holds exactly one model, because CreateWorkFlowAssertions always adds
        /// one element.
        /// </summary>
        public IList<AssertionModel> Create(ResponseDataModel data)
        {
            var models = new List<AssertionModel>();
            AssertionModel worlflowAssertions = CreateWorkFlowAssertions(data.Response);
            if (worlflowAssertions != null)
                models.Add(worlflowAssertions);
            return models;
        }
    }
}
