namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent scheduleObjectType
    /// </summary>
    public enum ScheduleObjectTypeDefinition
    {
        /// <summary>
        /// Only one member is defined; any other value is not a known object type.
        /// </summary>
        StartTimer = 1
    }
}
