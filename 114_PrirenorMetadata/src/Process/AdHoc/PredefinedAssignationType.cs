namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Predefined assignee of a live process task.
    /// </summary>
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
