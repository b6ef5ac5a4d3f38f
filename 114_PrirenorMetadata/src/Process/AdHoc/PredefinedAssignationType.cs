namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Predefined assignee of a live process task.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum PredefinedAssignationType
    {
        NoAssignee,
        Self,
        Initiator,
        Radicator,
        Parent,
        CurrentAssigneeBoss
    }
}
