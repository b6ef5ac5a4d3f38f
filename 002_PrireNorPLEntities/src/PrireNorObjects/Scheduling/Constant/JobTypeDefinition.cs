namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent JobType
    /// </summary>
    public enum JobTypeDefinition
    {
        /// <summary>
        /// Values start at 1; 0 names no job type.
        /// </summary>
        User = 1,
        System = 2,
        Wait = 3,
        Alarm = 4
    }
}
