/*
 * Start step of an ad hoc process. It records the user of the process's working credential as a
 * user of the process instance. It then loads this start task's definition and moves the flow to
 * the task's successors.
 */
using System;
using PrireNor.WFES.Alerts;
using PrireNor.WFES.DA;
using Prirenor.Metadata.Process.AdHoc;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using AdhocTask = Prirenor.Metadata.Process.AdHoc.AdhocTask;
    public class AdhocStartTask : PrireNor.WFES.CStartTask
    {
        public override void onEnter(PrireNor.Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            PrireNor.WFES.DA.CProcessManagerDA processManagerDA = new PrireNor.WFES.DA.CProcessManagerDA();
            // The starting user is registered before any successor runs.
            processManagerDA.addProcessUser(workItem.Process.Id, workItem.Process.WorkingCredential.UserId);

            Guid idAdhocProces = workItem.Process.ProcessDefinition.IdAdhocProcess.Value;
            AdhocTask task = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service.GetTask(idAdhocProces, IdAdhocTask.Value);

            workItem.Process.DoAdhocTransitions(workItem, task.Successors);
        }
    }
}
