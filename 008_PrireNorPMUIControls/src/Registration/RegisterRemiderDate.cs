namespace PrireNor.PM.UI.Controls.Registration
{
    /// <summary>
    /// Defines when the registration reminder is shown again.
    /// </summary>
    public enum RegisterRemiderDate
    {
        /// <summary>
        /// Offset for showing the reminder again.
        /// </summary>
        Tomorrow,
        InWeek,
        InTwoWeeks
    }
}
