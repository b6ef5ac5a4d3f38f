using PrireNor.PAL;

namespace PrireNor.WFES.ProcessEngine.PlanBoard
{
    public class ScopeableFactory 
    {
        /// <summary>
        /// Returns the appropriate instance of the scopeable interface
        /// </summary>
        /// <param name="cprocess">Instance to check if the plan is contextualized or not</param>
        /// <returns>
        /// if the instance is contextualized, the instance is the plan, else the instance is the Case
        /// </returns>
        public static IScopeable GetScopeable(CProcess cprocess)
        {
            if (PlanHelper.IsDecontextualizedPlan(cprocess))
            {
                return null;
            }
            if (PlanHelper.IsContextualizedPlan(cprocess))
            {
                return PlanHelper.GetScopeable(cprocess.IdPlan);
            }
            // Neither contextualized nor decontextualized: fall back to the case's own scope.
            return cprocess.caseScope;
        }

        public static IScopeable GetScopeable(CProcess cprocess, CWorkItem cworkItem)
        {
            if (PlanHelper.IsDecontextualizedPlan(cprocess))
            {
                return null;
            }
            if (PlanHelper.IsContextualizedPlan(cprocess))
            {
                return PlanHelper.GetScopeable(cprocess.IdPlan);
            }
            // In this overload the fallback is the work item's scope instead of the case's.
            return cworkItem.Scope;
        }
    }
}
