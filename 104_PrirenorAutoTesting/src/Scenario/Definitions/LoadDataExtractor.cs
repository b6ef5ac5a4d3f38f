/*
 * Extracts render data from a JSON response. Every render.properties object found anywhere in the
 * document is checked against the LOAD control definitions and turned into a RenderDataModel keyed
 * by its source path. That key is prefixed with the form's xpathContext when one exists. When two
 * elements yield the same key, collection values are concatenated into one JSON array; for other
 * types the first entry is kept.
 */
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using JsonPath;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class LoadDataExtractor : IDataExtraction
    {
        private readonly IControlDefinitionService _controlDefinitionService;


        public LoadDataExtractor(IControlDefinitionService controlDefinitionService)
        {            
            _controlDefinitionService = controlDefinitionService;
        }

        /// <summary>
        /// Virtual so the no-merge extractor can replace the whole loop while still reusing
        /// GetData.
        /// </summary>
        public virtual Dictionary<string, RenderDataModel> ExtractData(RequestModel request, ResponseModel response)
        {
            var renderValues = new Dictionary<string, RenderDataModel>();

            var context = new JsonPathContext();
            context.ValueSystem = new MD.PersistenceServices.Catalog.Serialization.Json.JsonNetValueSystem();
            // The response text must be a JSON object, or parsing throws.
            var responseToken = JObject.Parse(response.ToString());

            var xpathContext = GetXpathContext(context, responseToken);

            // The recursive descent ($..) collects render.properties at any depth, in document
            // order, which decides which duplicate wins or comes first when merging.
            JsonPathNode[] nodes = context.SelectNodes(responseToken, @"$..render.properties");

            RenderDataModel data;
            string key;
            foreach (JsonPathNode node in nodes)
            {
                data = GetData(node);
                if (data != null)
                {
                    // With xpathContext order and source lines, the key becomes order.lines; a
                    // null or empty context leaves the source as it is.
                    data.Source = (string.IsNullOrEmpty(xpathContext) ? "" : xpathContext + ".") + data.Source;
                    key = data.Source;
                    if (renderValues.ContainsKey(key))
                    {
                        data = MergeExtractedData(renderValues[key], data);
                    }
                    renderValues[key] = data;
                }
            }

            return renderValues;
        }

        private string GetXpathContext(JsonPathContext context, JObject responseToken)
        {
            // Only a top-level form.properties is consulted, and only its first match is used.
            var xpathContextNodes = context.SelectNodes(responseToken, "$.form.properties");
            if (xpathContextNodes.Length == 0)
            {
                return null;
            }

            var xpathNode = xpathContextNodes[0];
            JObject value = (JObject)xpathNode.Value;
            JToken xpathContextToken;
            if (!value.TryGetValue("xpathContext", out xpathContextToken))
            {
                return null;
            }
                        
            return xpathContextToken.ToString();
        }

        protected internal RenderDataModel GetData(JsonPathNode node)
        {
            JObject renderElement = (JObject)node.Value;
            // Throws ArgumentException when the render element has no type property.
            string type = GetRenderElementType(renderElement);

            // A type with no LOAD definition is skipped by returning null, and the caller ignores
            // it.
            RenderDefinitionModel renderDefinition = GetRenderTestDefinition(type);
            if (renderDefinition == null)
            {
                return null;
            }

            // DataSource and DataValue from the definition are paths evaluated relative to the
            // render element; if either finds nothing, the element is skipped.
            JToken dataSourceToken = renderElement.SelectToken(renderDefinition.DataSource);
            JToken values = renderElement.SelectToken(renderDefinition.DataValue);

            if (dataSourceToken == null || values == null)
            {
                return null;
            }

            // Values go through ToInvariantString, so numbers and dates are written with
            // invariant-culture formatting regardless of the machine culture.
            RenderDataModel data = new RenderDataModel()
            {
                RenderType = renderDefinition.RenderType,
                Type = renderDefinition.DataType,
                IncludeDataAssert = renderDefinition.IncludeDataAssert,
                ExcludeIndex = renderDefinition.ExcludeIndex,
                Source = dataSourceToken.ToString(),
                Values = values.ToInvariantString()
            };

            return data;
        }

        private RenderDataModel MergeExtractedData(RenderDataModel originalData, RenderDataModel extractedData)
        {
            // mergedData is the same object already stored in the dictionary, so the merge updates
            // that entry in place.
            RenderDataModel mergedData = originalData;
            if (extractedData.Type == "collection")
            {
                // Both values must be JSON arrays for collection types. For example, [1,2] merged
                // with [3] yields [1,2,3].
                JArray originalArray = JArray.Parse(originalData.Values);
                JArray extractedArray = JArray.Parse(extractedData.Values);
                foreach(JToken element in extractedArray)
                {
                    originalArray.Add(element);
                }

                mergedData.Values = originalArray.ToInvariantString();
            }

            return mergedData;
        }

        private string GetRenderElementType(JToken renderElement)
        {
            var renderProperty = renderElement.SelectToken("type");
            if (renderProperty == null)
            {
                throw new ArgumentException("The element doesn't have a defined type", "renderElement");
            }
            return renderProperty.ToString();
        }

        private RenderDefinitionModel GetRenderTestDefinition(string renderType)
        {
            // Definitions are always requested for LOAD, including when called from the no-merge
            // subclass.
            return _controlDefinitionService.GetRenderControlDefinition(renderType, DataExtractionType.LOAD.ToString());
        }
    }
}
