namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the subprocess types.
    /// </summary>
    public enum SubProcessType
    {
        /// <summary>
        /// Sub-Process
        /// </summary>
        SubProcess,
        /// <summary>
        /// Ad-Hoc Sub-Process
        /// </summary>
        AdHoc,
        /// <summary>
        /// Transaction Sub-Process
        /// </summary>
        Transaction,
        AdHocSubProcess,
        Expanded,
        None,
        TransactionSubProcess,
    }
}
