using PrireNor.PAL;
using PrireNor.Web.Interfaces.Plans;
using PrireNor.Web.Interfaces.Plans.Model;
using System;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public class PlanHelper
    {
        /// <summary>
        /// Determines if the current task is activity of plan by task type.
        /// </summary>
        /// <param name="workItem"></param>
        /// <returns></returns>
        public static bool IsActivityPlan(CWorkItem workItem)
        {
            return workItem != null
                && workItem.Task != null
                && workItem.Task.TaskType == Defs.ETaskType.PlanActivity;
        }

        /// <summary>
        /// Determines whether the current process is a contextualized plan.
        /// </summary>
        /// <param name="cprocess"></param>
        /// <returns></returns>
        public static bool IsContextualizedPlan(CProcess cprocess)
        {
            // An empty IdPlan means the process is not a plan; if both checks pass, the plan must
            // exist or this throws.
            return cprocess != null
                && cprocess.IdPlan != Guid.Empty
                && GetPlan(cprocess).Contextualized;
        }

        /// <summary>
        /// Determines whether the current process is a decontextualized plan.
        /// </summary>
        /// <param name="cprocess"></param>
        /// <returns></returns>
        public static bool IsDecontextualizedPlan(CProcess cprocess)
        {
            // Mirror of IsContextualizedPlan; a process with no plan is neither contextualized nor
            // decontextualized.
            return cprocess != null
                && cprocess.IdPlan != Guid.Empty
                && !GetPlan(cprocess).Contextualized;
        }

        /// <summary>
        /// Returns the related organization scope from the given plan ID.
        /// </summary>
        /// <param name="idPlan"></param>
        /// <returns></returns>
        public static IScopeable GetScopeable(Guid idPlan)
        {
            // Resolved through the global locator because these static helpers have no injected
            // services.
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPlanManager>.Service.GetPlanScope(idPlan);
        }

        /// <summary>
        /// Simple getter of plan according to the CProcess
        /// </summary>
        /// <param name="cprocess"></param>
        /// <returns>Plan object</returns>
        private static Plan GetPlan(CProcess cprocess)
        {
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IPlanManager>.Service.GetPlan(cprocess.IdPlan);
        }
    }
}
