namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Kind of an assignation rule.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AssignationRuleType
    {
        User,
        UserGroup,
        Group,
        GroupQuery,
        Query,
        SupervisorQuery,
        UserProperty,
        Stakeholder,
        Variable,
        Value,
        Expression,
        Initiator,
        Parent,
        Self,
        AdHoc,
        Expired,
        NotExpired
    }
}
