/*
 * Serves as the base for tasks driven by process triggers. It finds the trigger defined for a
 * task, works out which entity instances the trigger's rule refers to in a work item's scope, and
 * builds an enabled register row linking case, work item, task and trigger, with one child row per
 * distinct entity. Subclasses call GetProcessTrigger and pass a non-null result to
 * RegisterProcessTrigger, which builds the register and hands it to the data facade.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PrireNor.Cache;
using Prirenor.Injection;
using static Prirenor.DataServices.DataContext;
using Prirenor.BusinessEntities.Entities;
using Prirenor.BusinessEntities.Triggers;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessTriggers;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Rules;
using PrireNor.Web.Interfaces.Entities;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Task
{
    public class CProcessTriggerTask : CTask
    {
        private IMetadataManager _metadataManager;
        private IProcessTriggerRegister _processTriggerRegister;

        /// <summary>
        /// Both services are resolved from the global service locator each time a task object is
        /// constructed.
        /// </summary>
        public CProcessTriggerTask()
        {
            _metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            _processTriggerRegister = ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessTriggerRegister>.Service;
        }

        /// <summary>
        /// Gets the process trigger by guid task.
        /// </summary>
        public ProcessTrigger GetProcessTrigger(Guid guidTask)
        {
            var cacheKey = guidTask.ToString();
            // Triggers are cached globally in region PTMTD by the task guid's string form. A
            // cached trigger is returned without consulting metadata again.
            var processTrigger = CCacheManager.GlobalCache.GetData("PTMTD", cacheKey)
                as ProcessTrigger;
            if (processTrigger == null)
            {
                // When several triggers exist, only the first returned is used. When none exist,
                // null is returned and nothing is cached, so the metadata load repeats on every
                // call for that task.
                var processTriggers = _metadataManager.GetByParentId<ProcessTrigger>(guidTask, Prirenor.Metadata.LoadType.FullLoad);
                if (processTriggers != null && processTriggers.Count > 0)
                {
                    processTrigger = processTriggers[0];
                    CCacheManager.GlobalCache.Add("PTMTD", cacheKey, processTrigger);
                }
            }
            return processTrigger;
        }

        public void RegisterProcessTrigger(ProcessTrigger processTrigger, CWorkItem workItem)
        {
            var entities = GetEntitiesProcessTriggers(processTrigger, workItem);
            var processTriggerRegister = CreateProcessTriggerRegister(processTrigger, workItem, entities);
            ProcessTriggerDataFacade.CreateProcessTriggerRegister(processTriggerRegister);
        }

        public List<Entity> GetEntitiesProcessTriggers(ProcessTrigger processTrigger, CWorkItem workItem)
        {
            // Processing Rule is resolved to a rule definition whose content tells the register
            // service which entities to collect from the work item's scope.
            var rule = CRuleManager.getRule(processTrigger.Rule);
            return _processTriggerRegister.ProcessTriggersToRegister(rule.RuleContent, workItem.Scope);
        }

        public ProcessTriggerRegister CreateProcessTriggerRegister(ProcessTrigger processTrigger, CWorkItem workItem, List<Entity> entities)
        {
            // The register starts with id 0 and Enabled set to 1. TaskType stores the task type
            // enum as its integer value.
            var processTriggerRegister = new ProcessTriggerRegister
            {
                IdProcessTriggerRegister = 0,
                IdCase = workItem.Process.Id,
                IdWorkitem = workItem.Id,
                IdScope = workItem.IdScope,
                GuidTask = workItem.Task.Guid,
                IdTask = workItem.Task.Id,
                TaskType = (int)workItem.Task.TaskType,
                GuidProcessTrigger = processTrigger.Id.Value,
                Enabled = 1
            };
            var processTriggerRegisterEnts = new List<ProcessTriggerRegisterEnt>();
            // Adding Ents to process register trigger object
            foreach (var entity in entities)
            {
                // Null entries in the entity list are skipped.
                if (entity != null)
                {
                    // Each child copies the parent id while it is still 0 and also holds a
                    // reference to the parent object. Convert.ToInt64 turns a null surrogate key
                    // into 0. Pairs are kept distinct by guid and surrogate key, so entities
                    // (A,5), (A,5), (B,5) yield two child rows, (A,5) and (B,5).
                    var processTriggerRegisterEnt = new ProcessTriggerRegisterEnt
                    {
                        IdProcessTriggerRegisterEnt = 0,
                        IdProcessTriggerRegister = processTriggerRegister.IdProcessTriggerRegister,
                        GuidEntity = entity.Guid,
                        IdSurrogateKey = Convert.ToInt64(entity.SurrogateKey),
                        ProcessTriggerRegister = processTriggerRegister
                    };
                    // Skip repeated entities
                    if (processTriggerRegisterEnts.Count(x => 
                        x.GuidEntity.Equals(processTriggerRegisterEnt.GuidEntity) && x.IdSurrogateKey.Equals(processTriggerRegisterEnt.IdSurrogateKey)) == 0)
                        processTriggerRegisterEnts.Add(processTriggerRegisterEnt);
                }
            }
            processTriggerRegister.ProcessTriggerRegisterEnt = processTriggerRegisterEnts;
            return processTriggerRegister;
        }
    }
}
