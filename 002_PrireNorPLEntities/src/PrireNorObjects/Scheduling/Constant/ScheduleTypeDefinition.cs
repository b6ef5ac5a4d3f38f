namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent ScheduleType
    /// </summary>
    public enum ScheduleTypeDefinition
    {
        /// <summary>
        /// The numbers do not follow interval length: Hourly and Minutely come after Monthly.
        /// </summary>
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Hourly = 4,
        Minutely = 5
    }
}
