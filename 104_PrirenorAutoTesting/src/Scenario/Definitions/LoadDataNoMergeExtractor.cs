/*
 * Runs the same render extraction as LoadDataExtractor and reuses the inherited GetData for each
 * element. It skips the form xpathContext prefix and never merges. When several render elements
 * produce the same source, the last one in document order overwrites the earlier ones.
 */
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.Injection.Attributes;
using System.Collections.Generic;

using JsonPath;
using Prirenor.AutoTesting.Scenario.Runner;
using Prirenor.MD.PersistenceServices.Catalog.Serialization.Json;
using Newtonsoft.Json.Linq;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Prirenor.AutoTesting.Resources;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class LoadDataNoMergeExtractor : LoadDataExtractor
    {
        /// <summary>
        /// The base class keeps its service in a private field, so this class holds its own
        /// reference to the same instance.
        /// </summary>
        private readonly IControlDefinitionService _controlDefinitionService;

        public LoadDataNoMergeExtractor(IControlDefinitionService controlDefinitionService) : base(controlDefinitionService)
        {
            _controlDefinitionService = controlDefinitionService;
        }

        public override Dictionary<string, RenderDataModel> ExtractData(RequestModel request, ResponseModel response)
        {
            var renderValues = new Dictionary<string, RenderDataModel>();

            var context = new JsonPathContext();
            context.ValueSystem = new JsonNetValueSystem();
            var responseToken = JObject.Parse(response.ToString());

            JsonPathNode[] nodes = context.SelectNodes(responseToken, @"$..render.properties");

            RenderDataModel data;
            foreach (JsonPathNode node in nodes)
            {
                data = GetData(node);
                if (data != null)
                {
                    // Plain assignment replaces any earlier entry. For example, two collection
                    // elements with source items, holding [1] and then [2], leave only [2].
                    renderValues[data.Source] = data;
                }
            }

            return renderValues;
        }
    }
}
