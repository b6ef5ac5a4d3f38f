namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the sub-process types.
    /// </summary>
    public enum SubProcessElementType
    {
        /// <summary>
        /// Sub-Process.
        /// </summary>
        SubProcess,
        /// <summary>
        /// Reference (CallActivity) Sub-Process.
        /// </summary>
        CallActivity
    }
}
