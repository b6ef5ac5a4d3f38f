/*
 * Split step of an ad hoc process: it starts every successor of this task. It also adds the number
 * of successors to a running total in the operation cache. The total is stored in namespace "AST"
 * and keyed by the ad hoc process id, so finished branches can later be compared with it.
 */
using Prirenor.Metadata.Process.AdHoc;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using AdhocTask = Prirenor.Metadata.Process.AdHoc.AdhocTask;
    public class AdhocAndSplitTask : CSplitTask
    {
        public override void onEnter(PrireNor.Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            System.Guid idAdhocProces = workItem.Process.IdAdhocProcess.Value;
            AdhocTask task = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service.GetTask(idAdhocProces, IdAdhocTask.Value);

            //keep track of the adhoc final tasks to make possible check if a adhoc process is finished
            const string namespace_ = "AST";
            // Reads the running total left by earlier splits of the same ad hoc process, if any.
            object dataTask = ((PrireNor.Cache.CCacheManagerBase)PrireNor.Cache.CCacheManager.OperationCache).GetData(namespace_, idAdhocProces.ToString());
            if (dataTask == null)
            {
                // First split for this process: the total starts at this task's successor count.
                PrireNor.Cache.CCacheManager.OperationCache.Add(namespace_, workItem.Process.IdAdhocProcess.ToString(), task.Successors.Count);
            }
            else
            {
                // A later split adds to the total. A stored 2 plus 3 successors gives 5.
                PrireNor.Cache.CCacheManager.OperationCache.Add(namespace_, workItem.Process.IdAdhocProcess.ToString(), (System.Convert.ToInt32(dataTask) + task.Successors.Count));
            }


           // Transitions run after the cache update, so the total already includes these branches
           // when they start.
           workItem.Process.DoAdhocTransitions(workItem, task.Successors);
        }
    }
}
