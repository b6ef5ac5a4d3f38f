using System;

namespace PrireNor.BusinessEntities.Scheduling
{
    /// <summary>
    /// Schedules are looked up by the pair of object id and ScheduleObjectType, so an id alone does
    /// not identify a schedule.
    /// </summary>
    public interface IScheduleServices
    {
        /// <summary>
        /// Gets the schedule according to objectId and type
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        Schedule GetSchedule(int objectId, ScheduleObjectType objectType);

        /// <summary>
        /// Shows the form to edit the schedule
        /// </summary>
        /// <param name="editSchedule"></param>
        /// <returns></returns>
        bool ShowSchedule(ref Schedule editSchedule);

        /// <summary>
        /// Saves the schedule
        /// </summary>
        /// <param name="schedule"></param>
        void SaveSchedule(Schedule schedule);

        /// <summary>
        /// Gets a text for the schedule
        /// </summary>
        /// <returns></returns>
        string GetScheduleText(Schedule editSchedule);

        /// <summary>
        /// Deletes a schedule
        /// </summary>
        /// <param name="editSchedule"></param>
        void DeleteSchedule(Schedule editSchedule);
    }

    /// Object type to used in GetSchedule() function
    public enum ScheduleObjectType
    {
        /// <summary>
        /// StartTimer is the only member, and it is 1, so a zero type matches no schedule object.
        /// </summary>
        StartTimer=1,
    }
}
