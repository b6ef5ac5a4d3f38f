namespace PrireNor.WFES.ProcessEngine.Entities
{
    /// <summary>
    /// Kind of access to the cases
    /// </summary>
    public enum CaseAccessType
    {
        /// <summary>none selected, shows all histories in the cases
        /// </summary>
        None,

        /// <summary>View for activities not assigned to the user
        /// </summary>
        View,

        /// <summary>Edition for the last assigned user
        /// </summary>
        Edit,

        /// <summary>Both View and Edition cases
        /// </summary>
        ViewEdit
    }
}
