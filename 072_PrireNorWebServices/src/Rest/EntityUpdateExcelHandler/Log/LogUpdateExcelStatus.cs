namespace PrireNor.Web.Services.Rest.EntityUpdateExcelHandler.Log
{
    /// <summary>
    /// The numbers start at 1, so the default value 0 matches no member. Keep the values fixed if
    /// they are stored or sent to clients.
    /// </summary>
    public enum LogUpdateExcelStatus
    {
        /// <summary>
        /// The start
        /// </summary>
        Start = 1,

        /// <summary>
        /// The in progress
        /// </summary>
        InProgress = 2,

        /// <summary>
        /// The update
        /// </summary>
        UpdateEntity = 3,

        /// <summary>
        /// The create
        /// </summary>
        CreateEntity = 4,

        /// <summary>
        /// The error
        /// </summary>
        Error = 5,

        /// <summary>
        /// The exception
        /// </summary>
        Exception = 6,

        /// <summary>
        /// Validating and Finished were given the next free numbers, so the lifecycle order is not
        /// the same as the numeric order.
        /// </summary>
        Validating = 7,

        Finished = 8
    }
}
