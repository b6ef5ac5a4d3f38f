using System;
using PrireNor.Defs;
using PrireNor.EntityManager.Entities;
using PrireNor.UI.Util;
using System.Collections.Generic;
using Prirenor.Settings;

namespace PrireNor.WFES.Util
{
    public class TaskUtility
    {
        /// <summary>
        /// 
        /// ShowEventsAsTasks xml configuration is to show intermediate events as tasks in inbox
        /// 
        /// </summary>
        static Boolean SHOW_EVENTS_AS_TASKS()
        {
            // Read on every call, so a settings change applies without restart; a missing key
            // counts as false.
            return Prirenor.Settings.CSettingsFactory.Settings.GetBoolean(@"ShowEventsAsTasks", false);
        }

        /// <summary>
        /// Returns a list of the tasks types to manage it from the case work area
        /// </summary>
        /// <param name="EventAsTask">Indicates if the event is a dummy task</param>
        /// <returns>List of the tasks to show in the case work area</returns>
        public static List<ETaskType> GetListTaskTypeToShow(bool EventAsTask = false)
        {
            List<ETaskType> listTaskTypeToShow = new List<ETaskType>();

            listTaskTypeToShow.Add(ETaskType.AdhocTask);
            listTaskTypeToShow.Add(ETaskType.Automatic);
            listTaskTypeToShow.Add(ETaskType.CaseMoveTask);
            listTaskTypeToShow.Add(ETaskType.ExternalEvent);
            listTaskTypeToShow.Add(ETaskType.SubProcess);

            // The non-short-circuit OR still reads the setting even when EventAsTask is true.
            if (SHOW_EVENTS_AS_TASKS() | EventAsTask)
            {
                // Intermediate events
                listTaskTypeToShow.Add(ETaskType.Event);            
            }

            return listTaskTypeToShow;
        }

        /// <summary> 
        /// Gets the state of task
        /// </summary> 
        /// <returns>indicator of state</returns>
        public static ETaskState GetTaskState(DateTime dtCheck)
        {
            // oDTN is midnight at the start of tomorrow, local time. For now 14:00 on the 5th, a
            // due date at 10:00 on the 5th is Late, 20:00 on the 5th is OnTime, and 00:00 on the
            // 6th is NotStarted.
            DateTime oDTE = DateTime.Now;
            DateTime oDTN = new DateTime(oDTE.Year, oDTE.Month, oDTE.Day).AddDays(1);

            if (dtCheck < oDTE)
                return ETaskState.Expired;
            else if (dtCheck < oDTN)
                return ETaskState.ExpiresToday;
            else
                return ETaskState.ExpiresInTheFuture;
        }

        /// <summary>
        /// Gets the state of the task.
        /// </summary>
        /// <param name="dtCheck">The due date of the task / case</param>
        /// <param name="dtCheck2">The authorization time</param>
        /// <returns>indicator of state</returns>
        public static ETaskState GetTaskState(DateTime dtCheck, DateTime dtCheck2)
        {
            DateTime oDTE = DateTime.Now;
            DateTime oDTN = new DateTime(oDTE.Year, oDTE.Month, oDTE.Day).AddDays(1);

            // Considers has taken zero time
            if (dtCheck2 != DateTime.MinValue && dtCheck2 < oDTE)
                return ETaskState.Taken;

            if (dtCheck < oDTE)
                return ETaskState.Expired;
            else if (dtCheck < oDTN)
                return ETaskState.ExpiresToday;
            else
                return ETaskState.ExpiresInTheFuture;

        }
    }
}
