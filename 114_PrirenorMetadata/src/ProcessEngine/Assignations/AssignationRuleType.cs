/*
 * Names the kinds of assignation rule. The members carry no explicit values, so they number from 0
 * in declaration order, and inserting one shifts every later value.
 */
namespace Prirenor.Metadata.ProcessEngine.Assignations
{
    /// <summary>
    /// Kind of an assignation rule.
    /// </summary>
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
