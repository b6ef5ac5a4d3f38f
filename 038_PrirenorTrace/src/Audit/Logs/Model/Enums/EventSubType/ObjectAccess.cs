namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
    /// <summary>
    /// Possible options for the Object Access log type. Contains the event subtype.
    /// </summary>
    public enum ObjectAccess
    {
        /// <summary>
        /// Implicit values; the spelling of CreateStakeHolder differs from the other stakeholder
        /// members and must be used as it is.
        /// </summary>
        None,
        QueryParameter,
        CreateParameter,
        UpdateParameter,
        DeleteParameter,
        QueryStakeholders,
        CreateStakeHolder,
        UpdateStakeholder,
        DeleteStakeholder,
        QueryUsers
    }
}
