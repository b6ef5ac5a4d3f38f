namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Constant
{
    /// <summary>
    /// Posible values to represent ScheduleRunningState
    /// </summary>
    public enum ScheduleRunningStateDefinition
    {
        /// <summary>
        /// Not_Runned is 0, so a new schedule reads as not run by default.
        /// </summary>
        Not_Runned = 0,
        Running = 1,
        Run_finished = 2
    }
}
