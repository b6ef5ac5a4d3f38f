using System;

namespace Prirenor.BusinessEntities.Scheduling
{
    /// <summary>
    /// The numbers are stored in BASCHEDULE.idSchedObjType, so existing members keep their values
    /// and new members need new ones.
    /// </summary>
    public enum ScheduleObjectType
    {
        /// <summary>
        /// Set explicitly to 1, so the default value 0 is not a named member; a Schedule whose
        /// ObjectType was never set holds a value outside the enum.
        /// </summary>
        StartTimer = 1
    }

    /// <summary>
    /// Interface for managing schedules
    /// </summary>
    public interface IScheduleServices
    {
        /// <summary>
        /// Gets a schedule of a specific object
        /// </summary>
        /// <param name="objectId">Object Id</param>
        /// <param name="objectType">Object Type</param>
        /// <returns>Schedule instance</returns>
        Schedule GetSchedule(Int32 objectId, ScheduleObjectType objectType);

        /// <summary>
        /// Shows the schedule screen for the schedule
        /// </summary>
        /// <param name="editSchedule">Schedule to edit</param>
        /// <returns>True after editing</returns>
        Boolean ShowSchedule(ref Schedule editSchedule);

        /// <summary>
        /// Saves a Schedule object
        /// </summary>
        /// <param name="schedule">Schedule to be saved</param>
        void SaveSchedule(Schedule schedule);

        /// <summary>
        /// Returns the textual representation of the schedule
        /// </summary>
        /// <param name="editSchedule">Schedule</param>
        /// <returns></returns>
        String GetScheduleText(Schedule editSchedule);

        /// <summary>
        /// Deletes a schedule
        /// </summary>
        /// <param name="editSchedule">Schedule to be deleted</param>
        void DeleteSchedule(Schedule editSchedule);
    }
}
