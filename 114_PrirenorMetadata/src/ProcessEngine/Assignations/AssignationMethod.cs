namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// How a task is assigned among its candidate performers.
    /// </summary>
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
