namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Predefined recipients of a live process email or alarm.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum RecipientsType
    {
        Owner,
        CaseCreator,
        CurrentAssignee,
        CurrentAssigneeBoss,
        PreviousAssignee,
        Collaborators
    }
}
