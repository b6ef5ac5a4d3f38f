namespace PrireNor.Web.Interfaces.Plans.Model
{
    /// <summary>
    /// PENDING is 0, so a default value reads as pending. Declaration order fixes the values 0 to
    /// 3.
    /// </summary>
    public enum PlanState
    {
        PENDING,
        EXECUTING,
        CLOSED,
        DELETED,
        // States 017's plan board sets (CWorkflowManager, PlanExecutionManager)
        Aborted,
        Avoided
    }
}
