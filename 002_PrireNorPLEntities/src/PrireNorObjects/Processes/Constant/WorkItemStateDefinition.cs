using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum WorkItemStateDefinition
    {
        /// <summary>
        /// The numbers are not in life-cycle order, so comparisons such as state &gt; Active do not
        /// mean "later".
        /// </summary>
        Inactive = 1,
        Suspended = 2,
        Active = 3,
        Completed = 4,
        Not_Assigned = 5,
        Assigned = 6,
        Aborted = 7,
        /// <summary>
        /// Esta masrca indica que esta tarea se ha devuelto
        /// </summary>
        Rollbacked = 8,
        /// <summary>
        /// Esta masrca indica que esta tarea se ha compensado.
        /// </summary>
        Compensed = 9,
        /// <summary>
        /// Esta masrca indica que la tarea arrojo una excepcion.
        /// </summary>
        Exception = 10,
        /// <summary>
        /// The last two states come after Exception at 10; add new ones from 13 up.
        /// </summary>
        Aborted_By_Compensation = 11,
        Cancelled_By_SubprocessExc = 12
    }
}
