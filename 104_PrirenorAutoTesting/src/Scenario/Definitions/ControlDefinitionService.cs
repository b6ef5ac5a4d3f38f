/*
 * Loads render test definitions once per instance and answers lookups by render type and action.
 * The facade's JSON is an array of objects, each keyed by a render type whose value is an array of
 * objects keyed by action name. Every inner value becomes a RenderDefinitionModel tagged with both
 * names. Lookups fall back to the render type's "defaultAction" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Services.Rendering;
using Newtonsoft.Json.Linq;
using Prirenor.AutoTesting.Scenario.Model;

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ControlDefinitionService : IControlDefinitionService
    {
        private List<RenderDefinitionModel> _list;
        private readonly IRenderingFacade _facade;

        /// <summary>
        /// Built on first access and kept afterwards. Because the service is transient, each new
        /// instance loads the definitions again.
        /// </summary>
        private List<RenderDefinitionModel> TestDefinitionsList => _list ?? (_list = GetControlDefinitions());

        public ControlDefinitionService(IRenderingFacade facade)
        {
            _facade = facade;
        }

        private List<RenderDefinitionModel> GetControlDefinitions()
        {
            // Variable To return
            var definitionModel = new List<RenderDefinitionModel>();

            var renderTestDefinition = _facade.GetRenderTestDefinition();

            JArray renderDefinition = JArray.Parse(renderTestDefinition);

            // Iterate arrays of objects
            foreach (JObject part in renderDefinition)
            {
                IEnumerable<JProperty> properties = part.Properties();

                if (properties != null)
                {
                    // Only the first property of each object is read, and any further properties
                    // are ignored. For example,
                    // [{"grid":[{"load":{...}},{"defaultAction":{...}}]}] yields two models with
                    // RenderType "grid".
                    string renderName = properties.First().Name;
                    JToken actions = part[renderName];

                    JArray action = JArray.Parse(actions.ToString());

                    // Iterates every action in the array
                    foreach (JObject item in action)
                    {
                        // Extracting Action Name
                        string actionName = item.Properties().First().Name;

                        // Converting this JSON Inner Object to our DataModel
                        var jsonModel = item[actionName].ToObject<RenderDefinitionModel>();
                        jsonModel.Action = actionName;
                        jsonModel.RenderType = renderName;

                        definitionModel.Add(jsonModel);
                    }
                }

            }

            return definitionModel;
        }

        public RenderDefinitionModel GetRenderControlDefinition(string renderType, string action)
        {
            // Returns null when the render type has neither the exact action nor a "defaultAction"
            // entry. Names are compared case-sensitively.
            RenderDefinitionModel definitionModel = TestDefinitionsList.Find(x => x.RenderType == renderType && x.Action == action)
                        ?? TestDefinitionsList.Find(x => x.RenderType == renderType && x.Action == "defaultAction");

            return definitionModel;
        }
    }
}
