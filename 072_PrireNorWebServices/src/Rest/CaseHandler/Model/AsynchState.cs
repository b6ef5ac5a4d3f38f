namespace PrireNor.Web.Services.Rest.CaseHandler.Model
{
    /// <summary>
    /// State of a chain.
    /// </summary>
    public enum AsynchState
    {
        /// <summary>
        /// Processing.
        /// </summary>
        Processing,
        /// <summary>
        /// Finished.
        /// </summary>
        Finished,
        /// <summary>
        /// Error.
        /// </summary>
        Error
    }
}
