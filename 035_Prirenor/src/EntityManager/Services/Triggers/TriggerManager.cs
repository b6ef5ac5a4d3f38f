/*
 * Decides, after an entity record is inserted or updated, which data triggers fire, and records
 * each firing as a trigger job row. It reads the entity's enabled data triggers and loads the
 * written column values into an admin scope. It then evaluates each trigger's condition rule
 * against that scope and passes the matches to the DA layer. Separately, it writes a job whenever
 * process trigger registrations exist for the record. When the RuleExecutionLocation setting is
 * "2", each inserted job is also queued for background execution as a delayed workflow action.
 */
using Prirenor.BusinessEntities.Triggers;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Scheduler;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.WorkflowEngine;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using Prirenor.EntityManager.EntityManager.Listener;
using PrireNor.PAL;
using PrireNor.PAL.Util;
using PrireNor.Web.Interfaces.BusinessRules;
using PrireNor.WFES.ProcessEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Scheduler.DataTrigger;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace Prirenor.EntityManager.Services.Triggers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class TriggerManager : ITriggerManager
    {
        private readonly ITriggerDA _triggerDAService;
        private readonly IRuleManager _ruleManager;
        private readonly ITriggerService _triggerService;
        private readonly IScopeManager _scopeManager;
        private readonly IProcessEngineManager _processEngineManager;
        private readonly ISchedulerExecution _schedulerExecution;
        private readonly IBackgroundTriggerExecution _backgroundTriggerExecution;
        private readonly IPrirenorInfoManager _prirenorInfoManager;

        public TriggerManager(ITriggerDA triggerDAService, IRuleManager ruleManager, ITriggerService triggerService,
                              IScopeManager scopeManager, IProcessEngineManager processEngineManager,
                              ISchedulerExecution schedulerExecution, IBackgroundTriggerExecution backgroundTriggerExecution,
                              IPrirenorInfoManager prirenorInfoManager)
        {
            _triggerDAService = triggerDAService;
            _ruleManager = ruleManager;
            _triggerService = triggerService;
            _scopeManager = scopeManager;
            _processEngineManager = processEngineManager;
            _schedulerExecution = schedulerExecution;
            _backgroundTriggerExecution = backgroundTriggerExecution;
            _prirenorInfoManager = prirenorInfoManager;
        }

        #region ITriggerManager

        /// <summary>
        /// Process all 'New Create Record' triggers defined for the current entity and
        /// insert a new row into BADATATRIGGERJOB, if the conditions are true
        /// </summary>
        /// <param name="arguments">EntityEventArgs Guid</param>
        public bool CreateTrigger(EntityEventArgs arguments)
        {
            var result = false;
            if (arguments.Columns.Any()) //can't be zero, because new record has been created
            {
                result = CallInsertTrigger(arguments, EventType.Create);
            }
            return result;
        }

        /// <summary>
        /// Process all 'New Update Record' triggers defined for the current entity
        /// </summary>
        /// <param name="arguments">EntityEventArgs>Guid</param>
        public bool UpdateTrigger(EntityEventArgs arguments)
        {
            var result = false;
            if (arguments.Columns.Any()) //Just instance update for now
            {
                result = CallInsertTrigger(arguments, EventType.Update);
            }
            return result;
        }

        /// <summary>
        /// Returns false when no process trigger registration exists for this entity and key;
        /// otherwise it writes one Update job with no data trigger GUID, triggerType 2 and no data,
        /// and returns the insert result.
        /// </summary>
        public bool EvaluateProcessTrigger(Guid guidEntity, long surrogateKeyValue)
        {
            var processTriggerEvents = GetProcessTriggerEvent(guidEntity, surrogateKeyValue);
            if (processTriggerEvents == null || !processTriggerEvents.Any())
                return false;

            var trigger = FillDataTrigger(surrogateKeyValue, guidEntity, EventType.Update, dataTriggerGUID: null, triggerType: 2, data: null);
            return InsertTrigger(trigger);
        }
        #endregion

        #region Privates

        /// <summary>
        /// Check whether the conditions are true to trigger the defined action
        /// </summary>
        /// <param name="arguments">EntityEventArgs Guid</param>
        /// <param name="type">Event Type</param>
        private bool CallInsertTrigger(EntityEventArgs arguments, EventType type)
        {
            var result = false;
            var changedAttributes = GetChangedAttributes(arguments.Columns);
            var dataTriggers = _triggerService.GetEnabledDataTriggersByType(arguments.GuidEnt, type);
            // The admin scope is built once for the record and reused by every trigger in the
            // loop, so values set for one trigger stay visible to the next.
            var scope = _scopeManager.createAdminScope(arguments.GuidEnt, Convert.ToInt64(arguments.SurrogateKeyValue));

            // For updates, a trigger with a condition is skipped unless its rule refers to at
            // least one written column name; on create, every trigger reaches evaluation.
            foreach (var dataTrigger in dataTriggers)
            {
                var conditionWasMet = false;
                // Rule defined for this trigger and is not a create event
                if (dataTrigger.Condition.HasValue && type != EventType.Create)
                {
                    // Verify whether the modified attributes are in the trigger condition
                    if (!_triggerService.AreModifiedAttributesInCondition(changedAttributes, dataTrigger.Condition.Value))
                        continue; // No modified attribute is used by the condition
                }

                // Runs only for triggers that passed the attribute check, and pushes the written
                // values into the scope before the rule reads them.
                UpdateDataEntity(arguments, scope);

                // A condition means the rule decides; with no condition the trigger fires only on
                // Create, so an Update trigger without a condition never writes a job.
                if (dataTrigger.Condition.HasValue)
                {
                    conditionWasMet = EvaluateTriggerCondition(dataTrigger.Condition.Value, scope);
                }
                else if (EventType.Create == type)
                {
                    conditionWasMet = true;
                }

                if (conditionWasMet)
                {
                    // Data triggers write triggerType 1 and carry the workitem id as text in Data;
                    // e.g. workitem 57 gives "57".
                    var trigger = FillDataTrigger(Convert.ToInt64(arguments.SurrogateKeyValue),
                                                  arguments.GuidEnt, type, dataTrigger.Id, 1, arguments.IdWorkitem.ToString());
                    // Overwritten on each match, so the method returns the result of the last
                    // inserted job, and false when nothing fired.
                    result = InsertTrigger(trigger);
                }
            }

            return result;
        }

        /// <summary>
        /// Update Data Entity Scope
        /// </summary>
        /// <param name="arguments">EntityEventArgs Guid</param>
        /// <param name="scope">Scope that receives the new values</param>
        private void UpdateDataEntity(EntityEventArgs arguments, IScopeable scope)
        {
            // Add data to scope with new values
            foreach (var item in arguments.Columns)
            {
                // NonEncryptedValue, when present, replaces Value, so rules compare plain values
                // rather than encrypted ones.
                var value = item.Value.Value;
                if (item.Value.NonEncryptedValue != null)
                {
                    value = item.Value.NonEncryptedValue;
                }

                // Column names are used directly as XPath keys into the scope.
                scope.setXPath(item.Key, value);
            }
        }

        private bool InsertTrigger(Trigger data)
        {
            var result = false;
            var prirenorConfiguration = _prirenorInfoManager.GetValue(PrirenorInfoKeys.RuleExecutionLocation);
            if (!string.IsNullOrWhiteSpace(prirenorConfiguration) && prirenorConfiguration == "2")
            {
                // The id is reserved before the insert so the row and the queued action refer to
                // the same job; TriggerDA keeps any positive IdJob instead of generating one.
                data.IdJob = Convert.ToInt32(BAKeyGenerator.getKey("BADATATRIGGERJOB"));
                result = _triggerDAService.InsertTrigger(data);
                // The closure captures the trigger object itself, so any change made to it after
                // queuing is seen when the action runs.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(() =>
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteTrigger(data);
                });
            }
            else
            {
                result = _triggerDAService.InsertTrigger(data);
            }
            return result;
        }

        /// <summary>
        /// Builds an unread trigger with Priority 1; IdJob is left for InsertTrigger or TriggerDA
        /// to assign.
        /// </summary>
        private Trigger FillDataTrigger(long surrogateKeyValue, Guid entityGuid, EventType type, Guid? dataTriggerGUID,
                                        int triggerType, string data)
        {
            var result = new Trigger
            {
                EntityGuid = entityGuid,
                EntitySurrogateKey = surrogateKeyValue,
                EventType = (int)type,
                Readed = false,
                DataTriggerGUID = dataTriggerGUID,
                TriggerType = triggerType,
                Data = data
            };
            result.Priority = 1;

            return result;
        }

        /// <summary>
        /// Every key of the event's columns counts as changed; values are not compared with earlier
        /// ones.
        /// </summary>
        private List<string> GetChangedAttributes(Dictionary<string, CAttribData> allAttributesValues)
        {
            var changedAttributes = new List<string>();
            foreach (var entity in allAttributesValues)
            {
                changedAttributes.Add(entity.Key);
            }
            return changedAttributes;
        }

        internal bool EvaluateTriggerCondition(Guid guidRule, IScopeable scope)
        {
            // The rule result is unboxed to bool, so a rule that yields anything else throws here.
            return (bool)_ruleManager.ProcessRuleForXPathableContext(guidRule, scope);
        }

        internal List<ProcessTriggerRegisterEnt> GetProcessTriggerEvent(Guid guidEntity, long surrogateKeyValue)
        {
            return _triggerService.GetProcessTriggersRegisterEnt(guidEntity, surrogateKeyValue);
        }

        /// <summary>
        /// Returns null for a null registration; otherwise it returns the scope stored under the
        /// registration's IdScope.
        /// </summary>
        internal IScopeable FindScope(ProcessTriggerRegisterEnt processTriggerEvent)
        {
            IScopeable scope = null;
            if (processTriggerEvent != null)
            {
                scope = _scopeManager.getScope(processTriggerEvent.ProcessTriggerRegister.IdScope);
            }

            return scope;
        }

        #endregion Privates
    }
}
