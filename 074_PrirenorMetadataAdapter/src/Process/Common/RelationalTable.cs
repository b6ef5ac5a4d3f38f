namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Use for provide the target reltaional tables name regardless relational database name
    /// </summary>
    internal enum RelationalTable : int
    {
        /// <summary>
        /// Numbering starts at 1 and the rest follow implicitly, for example Workflow = 3 and
        /// BaWfClassEntity = 13; reordering changes which table each number selects.
        /// </summary>
        WfClass = 1,
        WfConfig,
        Workflow,
        Phase,
        FunctionalArea,
        FunctionalAreaPosition,
        BaMultiInstanceProperty,
        Task,
        BaMultiInstanceGroup,
        Transition,
        TransitionCondition,
        TransitionDiagram,
        BaWfClassEntity
    }
}
