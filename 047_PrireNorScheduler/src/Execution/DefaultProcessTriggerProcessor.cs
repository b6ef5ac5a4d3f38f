/*
 * Resolves the outcome of a process trigger's parallel sub-events. If any sub-event failed it
 * rethrows the first failure's exception; otherwise it marks the trigger as executed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prirenor.EntityManager.Services.Triggers;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger;
using Prirenor.UtilCommon.Scheduler.VO;
using PrireNor.PAL;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

namespace PrireNor.Scheduler.Execution
{
    public class DefaultProcessTriggerProcessor : BaseProcessTriggerProcessor
    {
        public DefaultProcessTriggerProcessor(
            IDataTriggerDataManager dataTriggerDataManager,
            IProcessActionExecutionFactory actionExecutionFactory,
            IScopeManager scopeManager, ITriggerService triggerService)
            : base(dataTriggerDataManager, actionExecutionFactory, scopeManager, triggerService)
        {
        }

        protected override void ResolverSubEvents(Trigger triggerInfo, Task<Tuple<bool, Exception>>[] resultTask)
        {
            if (resultTask.Count(a => !a.Result.Item1) > 0)
            {
                // First follows array order, which is registration order and not completion order.
                // The status update below is skipped when this throws.
                throw resultTask.First(s => !s.Result.Item1).Result.Item2;
            }

            // Also reached when there are no registrations, since a count of zero failures passes
            // the check.
            _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(triggerInfo.IdJob, true);
        }
    }
}
