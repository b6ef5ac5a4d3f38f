namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Enum to determine whether or not the embedded
    /// processes are enabled
    /// </summary>
    public enum EReportsEmbeddedProcessKeyType
    {
        /// <summary>
        /// Enabled value
        /// </summary>
        Enabled,

        /// <summary>
        /// Disabled value
        /// </summary>
        Disabled
    }
}
