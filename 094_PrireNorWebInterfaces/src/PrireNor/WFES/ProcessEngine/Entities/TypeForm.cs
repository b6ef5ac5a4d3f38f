namespace PrireNor.WFES.ProcessEngine.Entities
{
    /// <summary>
    /// Defines the available stages to be executed in the process states
    /// </summary>
    public enum TypeForm
    {
        /// <summary>
        /// Case is to be started so we must show start form
        /// </summary>
        StartForm,

        /// <summary>
        /// Case already started so we must not show the start form
        /// </summary>
        NoneStartFom,

        /// <summary>
        /// Case already started and work item has global form active
        /// </summary>
        GlobalForm,

        /// <summary>
        /// Case already started and work item has summary form active
        /// </summary>
        SummaryForm
    }
}
