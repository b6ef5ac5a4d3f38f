namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Alarms.Constant
{
    /// <summary>
    /// Determins the type of the repetition of an alarm
    /// </summary>
    public enum AlarmRecurrenceModeDefinition
    {
        /// <summary>
        /// Reapeat the alarm each reccurence time
        /// </summary>
        EachRecurrTime = 1,
        
        /// <summary>
        /// Reapeat the alarm each time 
        /// </summary>
        EachTaskOrProcessTime    = 2,

        /// <summary>
        /// No reapeat 
        /// </summary>
        None = 3
    }
}
