/*
 * Copies values from an executed request's response into the variable container by pairing what
 * the scenario recorded with what the server now returns, so later requests can use the new
 * values. Execute looks up the action's metadata, builds control definition data through the data
 * extraction factory, then runs one of four mapping routines for each mapping param. Each routine
 * reads a recorded value or JSON array from the request's input params and gets the live
 * counterpart from GetDataValue. It pairs them into a key-to-new-value dictionary and merges that
 * into a named container through AddToContainer. The class is registered as a singleton, so each
 * call works only on its arguments and locals.
 */
namespace Prirenor.AutoTesting.Scenario.Operations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Prirenor.AutoTesting.Scenario.Model;
    using Prirenor.AutoTesting.Scenario.Model.Params;
    using Prirenor.AutoTesting.Scenario.Model.Request;
    using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
    using Prirenor.Injection.Attributes;
    using Definitions;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Schema;

    /// <summary>
    /// Represents an mapping process
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class Mapping : IOperation
    {
        /// <summary>
        /// Property names that HasAsyncItem checks on each JSON array item.
        /// </summary>
        private const string isAsync = "isAsynch";
        private const string taskType = "taskType";
        /// <summary>
        /// Both dependencies come from the constructor and are read-only; they are the only state
        /// the shared instance holds.
        /// </summary>
        private readonly IMetadataProcessor _metadataProcessor;
        private readonly IDataExtractionFactoryWrapper _dataExtractionFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        /// <param name="metadataProcessor">The metadata processor</param>
        /// <param name="dataExtractionFactory">The data extraction factory</param>
        public Mapping(IMetadataProcessor metadataProcessor, IDataExtractionFactoryWrapper dataExtractionFactory)
        {
            _metadataProcessor = metadataProcessor;
            _dataExtractionFactory = dataExtractionFactory;
        }

        /// <summary>
        /// Simple scenario Mappings
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        /// <param name="mapParam">The map param</param>
        /// <param name="controlDefinitionData">Control definition data</param>
        /// <param name="actionMetadata">The metadata of the request's action</param>
        private void MapSimple(RequestModel request, ResponseModel response, IVarContainer varContainer, MappingParamModel mapParam, Dictionary<string, RenderDataModel> controlDefinitionData, ActionModel actionMetadata)
        {
            var newValues = new Dictionary<string, string>();
            string newKey;
            string container;
            // First throws InvalidOperationException when no out param has the name in RelatedTo,
            // so each mapping param must name an existing out param.
            OutParamModel outParam = actionMetadata.OutParams.First(x => x.Name.Equals(mapParam.RelatedTo));
            // The live value is fetched before the required-param check below, so the response is
            // queried even when the method then returns early.
            string newValue = GetDataValue(controlDefinitionData, response, mapParam, string.Empty, actionMetadata);

            // A missing recorded param is skipped when the mapping is optional and is an error
            // when it is required.
            if (!request.ScenarioRequest.InputParams.ContainsKey(mapParam.RelatedFrom))
            {
                if (!mapParam.Required)
                {
                    return;
                }
                else
                {
                    throw new ArgumentException(string.Format("The scenario does not contain the required parameter '{0}'", mapParam.RelatedFrom));
                }
            }

            // With an xpath key the lookup goes through two input params: for params {a: b, b: k1,
            // c1: grid}, RelatedFrom a and ContainerName c1, the key is k1 and the container is
            // grid.
            if (mapParam.IsXpathKey)
            {
                newKey = request.ScenarioRequest.InputParams[request.ScenarioRequest.InputParams[mapParam.RelatedFrom]];
                container = request.ScenarioRequest.InputParams[outParam.ContainerName];
            }
            else
            {
                // Otherwise the recorded value itself is the key, and the out param's
                // ContainerName is used as the container name.
                newKey = request.ScenarioRequest.InputParams[mapParam.RelatedFrom];
                container = outParam.ContainerName;
            }

            // Simple mapping writes exactly one entry, from the recorded key to the live value.
            newValues[newKey] = newValue;

            AddToContainer(container, newValues, varContainer);
        }

        /// <summary>
        /// ObjectArray scenario Mappings
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        /// <param name="mapParam">The map param</param>
        /// <param name="controlDefinitionData">Control definition data</param>
        /// <param name="actionMetadata">The metadata of the request's action</param>
        private void MapObjectArray(RequestModel request, ResponseModel response, IVarContainer varContainer, MappingParamModel mapParam, Dictionary<string, RenderDataModel> controlDefinitionData, ActionModel actionMetadata)
        {
            var newValues = new Dictionary<string, string>();
            // Unlike MapSimple, this mapping has no optional case, and a missing param always
            // throws.
            if (!request.ScenarioRequest.InputParams.ContainsKey(mapParam.RelatedFrom))
            {
                throw new ArgumentException(string.Format("The scenario does not contain the required parameter '{0}'", mapParam.RelatedFrom));
            }

            string scenarioCollection = request.ScenarioRequest.InputParams[mapParam.RelatedFrom];
            string containerName = actionMetadata.OutParams.First(x => x.Name.Equals(mapParam.RelatedTo)).ContainerName;
            string responseCollection = GetDataValue(controlDefinitionData, response, mapParam, string.Empty, actionMetadata);

            // Both sides must be JSON arrays; JArray.Parse throws on anything else.
            var scenarioArr = JArray.Parse(scenarioCollection);
            var controlRenderArr = JArray.Parse(responseCollection);

            // Checked before purging, because purging removes the very items this test looks for,
            // and the result decides below whether a count mismatch is tolerated.
            bool hasAsyncItems = scenarioArr.Any(HasAsyncItem) || controlRenderArr.Any(HasAsyncItem);

            // Items flagged as automatic async tasks are dropped from both sides before the
            // remaining items are paired by index.
            scenarioArr = PurgeAutomaticTasks(scenarioArr);
            controlRenderArr = PurgeAutomaticTasks(controlRenderArr);

            // An empty live list against a non-empty recorded one is always an error, even when
            // async items were present.
            if (controlRenderArr.Count == 0 && scenarioArr.Count > 0)
            {
                throw new ArgumentException("No activities found for the current user");
            }
            else if (scenarioArr.Count != controlRenderArr.Count)
            {
                // Any other count difference is tolerated, with nothing written, only when either
                // side had an automatic async item before purging.
                if (hasAsyncItems)
                {
                    return;
                }

                throw new ArgumentException("Collections from scenario and response should have the same amount of elements");
            }
            else
            {
                for (int i = 0; i < scenarioArr.Count; i++)
                {
                    if (i < controlRenderArr.Count)
                    {
                        var itemScenario = scenarioArr[i];
                        var itemRender = controlRenderArr[i];

                        // Items are paired by position; the recorded item's KeyOrIndex property
                        // becomes the key and the live item's the value. For [{id:1},{id:2}]
                        // against [{id:7},{id:9}] with KeyOrIndex id, the result is {1:7, 2:9}; a
                        // repeated recorded key keeps the later value.
                        string newKey = itemScenario[mapParam.KeyOrIndex].ToString();
                        string newValue = itemRender[mapParam.KeyOrIndex].ToString();
                        newValues[newKey] = newValue;
                    }
                }

                // Two empty arrays reach this point with no entries, and then the container is
                // left untouched.
                if (newValues.Count > 0)
                {
                    AddToContainer(containerName, newValues, varContainer);
                }
            }
        }

        /// <summary>
        /// Array scenario Mappings
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        /// <param name="mapParam">The map param</param>
        /// <param name="controlDefinitionData">Control definition data</param>
        /// <param name="actionMetadata">The metadata of the request's action</param>
        private void MapValueArray(RequestModel request, ResponseModel response, IVarContainer varContainer, MappingParamModel mapParam, Dictionary<string, RenderDataModel> controlDefinitionData, ActionModel actionMetadata)
        {
            var newValues = new Dictionary<string, string>();
            // With these defaults, a missing RelatedFrom param or a non-xpath mapping leaves
            // scenarioCollectionKey null, and the method writes nothing.
            string scenarioCollection = string.Empty;
            string scenarioCollectionKey = null;
            string scenarioContainer = string.Empty;
            if (request.ScenarioRequest.InputParams.ContainsKey(mapParam.RelatedFrom))
            {
                scenarioCollection = request.ScenarioRequest.InputParams[mapParam.RelatedFrom];
            }

            // The recorded value of RelatedFrom is itself used as the name of another input param,
            // which holds the recorded JSON array.
            if (mapParam.IsXpathKey && request.ScenarioRequest.InputParams.ContainsKey(scenarioCollection))
            {
                scenarioCollectionKey = request.ScenarioRequest.InputParams[scenarioCollection];
                // The out param's Target names the input param that holds the container name, and
                // that name also serves as the lookup key into the control definition data.
                string relatedKey = actionMetadata.OutParams.First(x => x.Name.Equals(mapParam.RelatedTo)).Target;
                if (request.ScenarioRequest.InputParams.ContainsKey(relatedKey))
                {
                    scenarioContainer = request.ScenarioRequest.InputParams[relatedKey];
                }
            }

            // When scenarioContainer stayed empty, GetDataValue falls back to querying the
            // response unless the control definition data has an entry under the empty string.
            string controlRenderCollection = GetDataValue(controlDefinitionData, response, mapParam, scenarioContainer, actionMetadata);

            if (scenarioCollectionKey != null && controlRenderCollection != null)
            {
                var scenarioArr = JArray.Parse(scenarioCollectionKey);
                var controlRenderArr = JArray.Parse(controlRenderCollection);

                // Unlike MapObjectArray there is no async tolerance here, and any count difference
                // throws.
                if (scenarioArr.Count != controlRenderArr.Count)
                {
                    throw new ArgumentException("collections from scenario and response should have the same amount of elements");
                }
                else
                {
                    for (int i = 0; i < scenarioArr.Count; i++)
                    {
                        var itemScenario = scenarioArr[i];
                        var itemRender = controlRenderArr[i];
                        // KeyOrIndex must be an integer string, since each item is itself an array
                        // indexed by position. With KeyOrIndex 0, recorded [[x,1],[y,2]] and live
                        // [[p,3],[q,4]] give {x:p, y:q}.
                        int keyNumber = Convert.ToInt32(mapParam.KeyOrIndex);

                        string newKey = itemScenario[keyNumber].ToString();
                        string newValue = itemRender[keyNumber].ToString();
                        newValues[newKey] = newValue;
                    }

                    // The container name can be empty when the Target param was absent from the
                    // input params.
                    AddToContainer(scenarioContainer, newValues, varContainer);
                }
            }
        }

        /// <summary>
        /// Property scenario Mappings
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        /// <param name="mapParam">The map param</param>
        /// <param name="controlDefinitionData">Control definition data</param>
        /// <param name="actionMetadata">The metadata of the request's action</param>
        private void MapPropertyArray(RequestModel request, ResponseModel response, IVarContainer varContainer, MappingParamModel mapParam, Dictionary<string, RenderDataModel> controlDefinitionData, ActionModel actionMetadata)
        {
            var newValues = new Dictionary<string, string>();

            // As in MapObjectArray, a missing param always throws.
            if (!request.ScenarioRequest.InputParams.ContainsKey(mapParam.RelatedFrom))
            {
                throw new ArgumentException(string.Format("The scenario does not contain the required parameter '{0}'", mapParam.RelatedFrom));
            }

            string scenarioCollection = request.ScenarioRequest.InputParams[mapParam.RelatedFrom];
            string containerName = actionMetadata.OutParams.First(x => x.Name.Equals(mapParam.RelatedTo)).ContainerName;
            string responseCollection = GetDataValue(controlDefinitionData, response, mapParam, string.Empty, actionMetadata);

            var scenarioArr = JArray.Parse(scenarioCollection);
            var controlRenderArr = JArray.Parse(responseCollection);

            // Counts must match exactly, and no items are purged beforehand.
            if (controlRenderArr.Count != scenarioArr.Count)
            {
                throw new ArgumentException(string.Format("The scenario has changed. The {0} in execution is different from recording", containerName));
            }

            for (int i = 0; i < scenarioArr.Count; i++)
            {
                var itemScenario = scenarioArr[i];
                var itemRender = controlRenderArr[i];
                // Each item must be a JSON object whose first property wraps the values; for
                // {row1: {id: 5}} and KeyOrIndex id, the key is 5. An object with no properties
                // makes First throw.
                string newKey = itemScenario[JObject.Parse(itemScenario.ToString()).Properties().First().Name][mapParam.KeyOrIndex].ToString();
                string newValue = itemRender[JObject.Parse(itemRender.ToString()).Properties().First().Name][mapParam.KeyOrIndex].ToString();
                newValues[newKey] = newValue;
            }

            AddToContainer(containerName, newValues, varContainer);
        }

        /// <summary>
        /// Adds the <paramref name="newValues"/> dictionary to the <paramref name="container"/> container
        /// </summary>
        /// <param name="newKey">The new key</param>
        /// <param name="newValues">The new value</param>
        /// <param name="container">The container</param>
        private void AddToContainer(string newKey, Dictionary<string, string> newValues, IVarContainer container)
        {
            Dictionary<string, string> oldValues;
            // The newKey parameter holds the container's name. When the container already has a
            // dictionary under that name, new entries overwrite matching keys while other existing
            // entries are kept, and the merged dictionary is then added back.
            if (container.TryGet(newKey, out oldValues))
            {
                foreach (var key in newValues.Keys)
                {
                    oldValues[key] = newValues[key];
                }

                container.Add(newKey, oldValues, VarType.Execution);
            }
            else
            {
                // A first write stores the caller's dictionary itself.
                container.Add(newKey, newValues, VarType.Execution);
            }
        }

        /// <summary>
        /// Gets the control definition of this scenario's render request
        /// </summary>
        /// <param name="request">The requests</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        /// <returns>A map as a dictionary containing the control definition data</returns>
        private Dictionary<string, RenderDataModel> GetControlDefinitionData(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            // The result of TryParse is ignored, so an action name that is not a
            // DataExtractionType member leaves dataType at its default value, and the extractor
            // for that value is used.
            DataExtractionType dataType;
            Enum.TryParse(request.ScenarioRequest.Action, out dataType);

            // The extractor is chosen from the action name and given the container; its output
            // feeds GetDataValue for every mapping param of this request.
            IDataExtraction dataExtraction = _dataExtractionFactory.GetInstance(dataType, varContainer);
            return dataExtraction.ExtractData(request, response);
        }

        /// <summary>
        /// Gets the correct value depending on whether the response is from the rendering request or not
        /// </summary>
        /// <param name="controlDefinition">The control definition from the render request</param>
        /// <param name="response">The response</param>
        /// <param name="mapParam">The map param</param>
        /// <param name="xpath">the xpath string</param>
        /// <param name="actionMetadata">The metadata of the request's action</param>
        /// <returns>The correct value</returns>
        private string GetDataValue(Dictionary<string, RenderDataModel> controlDefinition, ResponseModel response, MappingParamModel mapParam, string xpath, ActionModel actionMetadata)
        {
            // Control definition data wins only when it has an entry for the exact xpath;
            // MapSimple, MapObjectArray and MapPropertyArray pass an empty string, so for them
            // only an entry under the empty key counts.
            if (controlDefinition != null && controlDefinition.Count > 0 && controlDefinition.ContainsKey(xpath))
            {
                return controlDefinition[xpath].Values;
            }

            // Otherwise the out param's Target is passed as the query into the response.
            var source = actionMetadata.OutParams.First(x => x.Name.Equals(mapParam.RelatedTo)).Target;
            return response.Query(source);
        }

        /// <summary>
        /// Deletes the tasks that are already done
        /// </summary>
        /// <param name="itemsArray">The array that contains the tasks</param>
        /// <returns>The purged array</returns>
        private JArray PurgeAutomaticTasks(JArray itemsArray)
        {
            // Removal happens on a deep copy, so the input array stays unchanged and the loop
            // never enumerates a collection it is modifying.
            JArray newItemsArray = (JArray)itemsArray.DeepClone();
            // i tracks the current item's position in the shrinking copy and advances only when
            // nothing was removed. For [A auto, B, C auto, D], A is removed at 0, B moves i to 1,
            // C is removed at 1 and D moves i to 2, leaving [B, D].
            int i = 0;
            foreach (JToken item in itemsArray)
            {
                bool isAsyncDeleted = false;
                if (HasAsyncItem(item))
                {
                    newItemsArray.RemoveAt(i);
                    isAsyncDeleted = true;
                }

                if (!isAsyncDeleted)
                {
                    i++;
                }
            }

            return newItemsArray;
        }

        private static bool HasAsyncItem(JToken jToken)
        {
            // An item counts only when both properties exist, the isAsync property reads true and
            // the taskType property reads automatic, ignoring case; if either property is missing,
            // the result is false.
            return
                jToken[isAsync] != null &&
                jToken[isAsync].ToString().ToLower().Equals("true") &&
                jToken[taskType] != null &&
                jToken[taskType].ToString().ToLower().Equals("automatic");
        }

        /// <summary>
        /// Executes the map operation
        /// </summary>
        /// <param name="request">The request</param>
        /// <param name="response">The response</param>
        /// <param name="varContainer">The variable container</param>
        public void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer)
        {
            // Kept in a local and passed to the helpers, so concurrent calls on this singleton
            // neither share nor wait for each other's action metadata.
            ActionModel actionMetadata = _metadataProcessor.GetAction(request.ScenarioRequest.Action);
            // Actions without mapping params skip control data extraction entirely.
            if (actionMetadata.MappingParams == null)
            {
                return;
            }

            // Extracted once per call and shared by all mapping params of this request.
            Dictionary<string, RenderDataModel> controlDefinitionData = GetControlDefinitionData(request, response, varContainer);

            foreach (MappingParamModel mapParam in actionMetadata.MappingParams)
            {
                // Mapping types outside these four are skipped without error, and params are
                // processed in list order.
                if (mapParam.MappingType == MappingType.Simple)
                {
                    MapSimple(request, response, varContainer, mapParam, controlDefinitionData, actionMetadata);
                }
                else if (mapParam.MappingType == MappingType.ObjectArray)
                {
                    MapObjectArray(request, response, varContainer, mapParam, controlDefinitionData, actionMetadata);
                }
                else if (mapParam.MappingType == MappingType.ValueArray)
                {
                    MapValueArray(request, response, varContainer, mapParam, controlDefinitionData, actionMetadata);
                }
                else if (mapParam.MappingType == MappingType.PropertyArray)
                {
                    MapPropertyArray(request, response, varContainer, mapParam, controlDefinitionData, actionMetadata);
                }
            }
        }
    }
}
