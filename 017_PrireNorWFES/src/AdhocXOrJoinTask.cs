/*
 * Handles entry into an ad hoc exclusive-join task by looking up the task's live ad hoc definition
 * and handing all of its successors to the process for transition.
 */
using System;

using Prirenor.Metadata.Process.AdHoc;
using PrireNor.Web.Interfaces.AdhocProcesses;
using Prirenor.Injection;
using PrireNor.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.ProcessEngine.AdhocProcesses;

namespace PrireNor.WFES
{
    public class AdhocXOrJoinTask : CTask
    {
        public AdhocXOrJoinTask()
            : base()
        {}

        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {            
            ILiveProcessTaskService service = ServiceLocator.GlobalLazyComponentForLegacyCode<ILiveProcessTaskService>.Service;
            Guid guidAdhocProcess = workItem.Process.IdAdhocProcess.Value;
            AdhocTask adHocTask = service.GetTask(guidAdhocProcess, this.IdAdhocTask.Value);

            // Unlike the split task, no condition is evaluated here, so every successor in the
            // list is passed on.
            workItem.Process.DoAdhocTransitions(workItem, adHocTask.Successors);
        }
    }
}
