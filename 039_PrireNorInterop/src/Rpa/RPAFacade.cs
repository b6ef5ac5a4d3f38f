/*
 * Routes robotic process automation requests to a per-provider IRpaManager that
 * IRpaManagersFactory resolves from a catalog interface constant for UiPath, Blue Prism or
 * Automation Anywhere. The synchronous path looks up an instance's type in the catalog and checks
 * RPACacheManager before delegating. The asynchronous path starts the first instance the cache
 * manager lists for a task. Result checking picks the manager from a provider string in the step
 * code. Attended UiPath instances become a JSON description built from their input and output
 * mapping documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Interop.Rpa.Factory;
using PrireNor.Commons.CryptographyServices;
using PrireNor.PAL;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Interfaces.Rpa;
using Prirenor.Catalog.Interfaces;
using PrireNor.EntityManager;
using PrireNor.Web.Interfaces.Rpa.Code;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json.Linq;
using PrireNor.Interop.Utils;
using Prirenor.Settings;
using Prirenor.Metadata;
using PrireNor.Web.Interfaces.Rpa.Model;
using Prirenor.Interfaces.MetadataManager;

namespace PrireNor.Interop.Rpa
{
    /// <summary>
    /// The injection attribute asks for a singleton lifetime scope; all fields are readonly and set
    /// only in the constructor.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class RpaFacade : IRpaFacade
    {
        /// <summary>
        /// Every execution and check method resolves its provider manager through this factory
        /// instead of holding managers directly.
        /// </summary>
        private readonly IRpaManagersFactory _rpaManagersFactory;
        /// <summary>
        /// Built in the constructor from the injected metadata cache manager, metadata manager and
        /// proxy utility rather than injected itself; it answers whether an instance exists and
        /// which instances belong to a task.
        /// </summary>
        private readonly RPACacheManager _rpaCacheManager;

        private readonly Prirenor.Catalog.Interfaces.ICatalogQLClientServices _catalogQlClientServices;
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;
        private readonly Prirenor.MD.Services.Common.IMappingServices _mappingService;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="metadataManager"></param>
        /// <param name="rpaManagersFactory"></param>
        /// <param name="cacheManager"></param>
        /// <param name="catalogQlClientServices"></param>
        /// <param name="passwordCryptographyService"></param>
        /// <param name="mappingService"></param>
        /// <param name="proxyUtil"></param>
        public RpaFacade(Prirenor.Metadata.Interfaces.IMetadataManager metadataManager, IRpaManagersFactory rpaManagersFactory, Prirenor.Metadata.Cache.ICacheManager cacheManager, Prirenor.Catalog.Interfaces.ICatalogQLClientServices catalogQlClientServices, IPasswordCryptographyService passwordCryptographyService, Prirenor.MD.Services.Common.IMappingServices mappingService, IProxyUtil proxyUtil)
        {
            _rpaManagersFactory = rpaManagersFactory;
            _metadataManager = metadataManager;
            _catalogQlClientServices = catalogQlClientServices;
            _mappingService = mappingService;
            _rpaCacheManager = new RPACacheManager(cacheManager, metadataManager, proxyUtil);
        }


        /// <summary>
        /// Runs one instance synchronously: the Type of the first catalog item returned for the id
        /// selects the provider, the manager is called only if the cache manager also returns that
        /// provider's instance for the same id, and a type matching none of the three cases does
        /// nothing.
        /// </summary>
        public void ExecuteRpaBot(IScopeable scope, Guid rpaInstanceId, Guid? appEntityGuid, long idWorkItem)
        {
            var surrogateKeyProvider = _catalogQlClientServices.Query("{\"select\":[{\"data\":\"*\",\"where\":{\"id\":[\"" + rpaInstanceId + "\"]}}]}", true).FirstOrDefault();
            switch (surrogateKeyProvider.Type)
            {
                case Prirenor.Catalog.Objects.InterfaceBluePrismProcessInstance: // BluePrism
                    if (_rpaCacheManager.GetBluePrismProcessInstance(rpaInstanceId) != null)
                    {
                        ExecuteRpaBluePrismProcess(scope, appEntityGuid, rpaInstanceId, idWorkItem);
                    }
                    break;
                case Prirenor.Catalog.Objects.InterfaceRpaUiPathProcessInstance: //UiPath
                    if(_rpaCacheManager.GetUiPathProcessInstance(rpaInstanceId) != null)
                    {
                        ExecuteRpaUiPathProcess(scope, appEntityGuid, rpaInstanceId, idWorkItem);
                    }           
                    break;
                case Prirenor.Catalog.Objects.InterfaceRpaAAQueueInstance: //AutomationAnywhere
                    if (_rpaCacheManager.GetAutomationAnywhereQueueInstance(rpaInstanceId) != null)
                    {
                        ExecuteRpaAutomationAnywhereProcess(scope, appEntityGuid, rpaInstanceId);
                    }
                    break;
            }
        }

        /// <summary>
        /// All four cache lookups run first, then the checks give priority to UiPath, Blue Prism,
        /// Automation Anywhere queues and Automation Anywhere bots in that order. Only element 0 of
        /// the first non-empty list is started, and the manager's dictionary is returned. Null is
        /// returned when every list is null or empty.
        /// </summary>
        public Dictionary<string,string> ExecuteRpaBotAsync(IScopeable scope, Guid taskGuid, Guid? appEntityGuid, long idWorkItem)
        {
            var bluePrismProcessInstances = _rpaCacheManager.GetBluePrismProcessInstancesByTask(taskGuid);
            var uiPathProcessInstances = _rpaCacheManager.GetUIPathProcessInstancesByTask(taskGuid);
            var automationAnywhereQueueInstances = _rpaCacheManager.GetAutomationAnywhereQueueInstancesByTask(taskGuid);
            var automationAnywhereBotInstances = _rpaCacheManager.GetAutomationAnywhereBotInstancesByTask(taskGuid);

            // A null list makes ?.Count null, and null > 0 is false, so a missing list is skipped
            // like an empty one.
            if (uiPathProcessInstances?.Count > 0)
            {
                return ExecuteRpaUiPathProcessAsync(scope, appEntityGuid, uiPathProcessInstances[0].Id.Value, 0);
            }

            if (bluePrismProcessInstances?.Count > 0)
            {
                return ExecuteRpaBluePrismProcessAsync(scope, appEntityGuid, bluePrismProcessInstances[0].Id.Value, idWorkItem);
            }

            if (automationAnywhereQueueInstances?.Count > 0)
            {
                return ExecuteRpaAutomationAnywhereProcessAsync(scope, appEntityGuid, automationAnywhereQueueInstances[0].Id.Value, 0, null);
            }

            // Bot instances go through the same Automation Anywhere queue manager as queue
            // instances, but the work item id is passed on.
            if (automationAnywhereBotInstances?.Count > 0)
            {
                return ExecuteRpaAutomationAnywhereProcessAsync(scope, appEntityGuid, automationAnywhereBotInstances[0].Id.Value, idWorkItem, null);
            }

            return null;
        }

        /// <summary>
        /// The manager is chosen by exact, case-sensitive comparison of stepCode["rpaProvider"]
        /// with "UiPath", "AAE" or "BluePrism", and its result is returned; a missing rpaProvider
        /// key makes the indexer throw KeyNotFoundException.
        /// </summary>
        public ResponseRpaCheck CheckAndMappingResultsRpaBot(Dictionary<string,string> stepCode, IScopeable scope, Guid? appEntityGuid)
        {
            ResponseRpaCheck resultSend = new ResponseRpaCheck();
            IRpaManager rpaManager = null;
            if (stepCode["rpaProvider"] == "UiPath")
            {
                rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaUiPathProcessInstance); 
            }
            else if(stepCode["rpaProvider"] == "AAE")
            {
                rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaAAQueueInstance);
            }
            else if (stepCode["rpaProvider"] == "BluePrism")
            {
                rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceBluePrismProcessInstance);
            }
             return rpaManager.CheckAndMappingResultsRpaBot(stepCode, scope, appEntityGuid);
        }

        /// <summary>
        /// idInstance must parse as a Guid or the constructor throws FormatException; unlike
        /// ExecuteRpaBotAsync, the whole stepCode is forwarded to the manager.
        /// </summary>
        public Dictionary<string,string> ExecuteAAEBotDeploy(IScopeable scope, Guid? appEntityGuid, long idWorkItem, Dictionary<string,string> stepCode)
        {
            var idInstance = new Guid(stepCode["idInstance"]);
            return ExecuteRpaAutomationAnywhereProcessAsync(scope, appEntityGuid, idInstance, idWorkItem, stepCode);
        }


        /// <summary>
        /// Loads the UiPath instance fully and returns robotName, provider, inputs and outputs.
        /// InputMapping and OutputMapping are nullable and read with .Value, so an instance lacking
        /// either one throws InvalidOperationException. Each mapping's Json is parsed and flattened
        /// by GetAttendedProperties.
        /// </summary>
        public JSONObject GetRpaAttendedInstance(Guid rpaInstanceGuid)
        {
            JSONObject result = new JSONObject();

            var rpaProcessInstance = _metadataManager.GetById<Prirenor.Metadata.RPA.UiPath.RpaUiPathProcessInstance>(rpaInstanceGuid, LoadType.FullLoad);

            var entity = CEntityManager.GetEntity(rpaProcessInstance.AttendedData.ContextEntity.Value);
            var ent_name = "";

            var inputMappingObject = JObject.Parse(_mappingService.GetById(rpaProcessInstance.InputMapping.Value).Json);
            // Inputs take the robot argument from each link's target and the xpath from its
            // source; passing true reverses this for outputs.
            var inputMappingArray = GetAttendedProperties(inputMappingObject, ent_name, false);
            var outputMappingObject = JObject.Parse(_mappingService.GetById(rpaProcessInstance.OutputMapping.Value).Json);
            var outputMappingArray = GetAttendedProperties(outputMappingObject, ent_name, true);

            result.put("robotName", rpaProcessInstance.AttendedData.RobotKeyName);
            result.put("provider", "UiPath");
            result.put("inputs", inputMappingArray);
            result.put("outputs", outputMappingArray);

            return result;
        }

        #region Private Methods

        /// <summary>
        /// Each private execute method resolves one provider's manager from the factory on every
        /// call and delegates to it.
        /// </summary>
        private void ExecuteRpaUiPathProcess(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaUiPathProcessInstance);
            rpaManager.ExecuteRpaBot(scope, appEntityGuid, idProcessInstance, idWorkItem);
        }
        private void ExecuteRpaBluePrismProcess(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceBluePrismProcessInstance);
            rpaManager.ExecuteRpaBot(scope, appEntityGuid, idProcessInstance, idWorkItem);
        }

        private void ExecuteRpaAutomationAnywhereProcess(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaAAQueueInstance);
            rpaManager.ExecuteRpaBot(scope, appEntityGuid, idProcessInstance, 0);
        }

        private Dictionary<string,string> ExecuteRpaUiPathProcessAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaUiPathProcessInstance);
            return rpaManager.ExecuteRpaBotAsync(scope, appEntityGuid, idProcessInstance, 0, null);
        }
        private Dictionary<string,string> ExecuteRpaBluePrismProcessAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceBluePrismProcessInstance);
            return rpaManager.ExecuteRpaBotAsync(scope, appEntityGuid, idProcessInstance, idWorkItem, null);
        }

        private Dictionary<string,string> ExecuteRpaAutomationAnywhereProcessAsync(IScopeable scope, Guid? appEntityGuid, Guid idProcessInstance, long idWorkItem, Dictionary<string, string> stepCode = null)
        {
            IRpaManager rpaManager = _rpaManagersFactory.GetInstance(Prirenor.Catalog.Objects.InterfaceRpaAAQueueInstance);
            return rpaManager.ExecuteRpaBotAsync(scope, appEntityGuid, idProcessInstance, idWorkItem, stepCode);
        }

        /// <summary>
        /// Expects mapping.links to be an array of objects that each have fromfield and tofield. A
        /// missing mapping or links object gives null and the foreach throws, and a non-object
        /// element fails the JObject cast. One robotArgumentName/xpath object is added per link, in
        /// link order.
        /// </summary>
        private JSONArray GetAttendedProperties(JObject mappingObject, string entName, bool isOutput)
        {
            JSONArray array = new JSONArray();
            var linksarray = ((mappingObject.GetValue("mapping") as JObject).GetValue("links") as JArray);

            foreach (JObject link in linksarray)
            {

                JObject fromfield = link.GetValue("fromfield") as JObject;
                JObject tofield = link.GetValue("tofield") as JObject;
                JSONObject obj = new JSONObject();
                string robotArgumentName = "";
                string xpath = "";

                if (isOutput)
                {
                    // The output argument name is the literal value minus its first 15 characters.
                    // For example, a 17-character value ending in "ab" yields "ab". A value
                    // shorter than 15 characters makes Remove throw ArgumentOutOfRangeException.
                    robotArgumentName = fromfield["literalxpath"]["value"].ToString();
                    robotArgumentName = robotArgumentName.Remove(0, 15);
                    xpath = tofield["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString();
                }
                else
                {
                    robotArgumentName = tofield["literalxpath"]["value"].ToString();
                    // Input literal values lose their first 13 characters instead, under the same
                    // length rule.
                    robotArgumentName = robotArgumentName.Remove(0, 13);
                    xpath = fromfield["modelxpath"]["xpath"]["baxpath"]["xpath"].ToString();
                }
                xpath = string.Format("{0}{1}", entName, xpath);
                obj.put("robotArgumentName", robotArgumentName);

                obj.put("xpath", xpath);
                array.Add(obj);
            }
            return array;
        }

        #endregion
    }
}
