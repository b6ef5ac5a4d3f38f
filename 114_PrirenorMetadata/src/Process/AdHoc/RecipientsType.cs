namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Predefined recipients of a live process email or alarm.
    /// </summary>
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
