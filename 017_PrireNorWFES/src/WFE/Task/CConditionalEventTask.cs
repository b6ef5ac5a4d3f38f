/*
 * Handles a conditional event task. On entry it looks up the task's process trigger, registers it
 * for the work item, and has the trigger manager evaluate it at once for the first entity the
 * trigger's rule refers to in the work item's scope. On exit it runs the inherited cancellation
 * check.
 */
using System;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Entities;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessTriggers;
using Prirenor.Interfaces.MetadataManager;
using PrireNor.Cache;
using Prirenor.EntityManager.Services;
using Prirenor.BusinessEntities.Entities;
using static Prirenor.DataServices.DataContext;
using PrireNor.Rules;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Task
{
    public class CConditionalEventTask : CProcessTriggerTask
    {
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            var processTrigger = GetProcessTrigger(workItem.Task.Guid);
            // A task with no trigger defined does nothing on entry.
            if (processTrigger != null)
            {
                RegisterProcessTrigger(processTrigger, workItem);
                // Entities are gathered again here because RegisterProcessTrigger does not return
                // the ones it collects. Only the first is evaluated, and an empty list evaluates
                // nothing.
                var entities = GetEntitiesProcessTriggers(processTrigger, workItem);
                var first = entities.FirstOrDefault();
                if (first != null)
                {
                    var manager = ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>.Service;
                    manager.EvaluateProcessTrigger(first.Guid, Convert.ToInt64(first.SurrogateKey));
                }
            }
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            checkForCancellations(workItem);
        }
    }
}
