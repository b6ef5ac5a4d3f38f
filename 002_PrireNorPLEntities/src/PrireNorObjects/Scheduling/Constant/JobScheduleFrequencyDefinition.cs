namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent JobScheduleFrequency
    /// </summary>
    public enum JobScheduleFrequencyDefinition
    {
        /// <summary>
        /// Je0 is 0 and is the default for an unset field.
        /// </summary>
        Je0 = 0,
        Je1 = 1
    }
}
