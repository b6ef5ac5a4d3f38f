namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// How a task is assigned among its candidate performers.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AssignationMethod
    {
        Everyone,
        AssignByList,
        SelfAssignation,
        EVERYONE,
        LOAD,
        RESOURCELOAD,
        SEQUENTIAL,
        Manual,
        PerformerAssignationType,
        SelectIndividualUserFromForm
    }
}
