using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs
{
    /// <summary>
    /// Object to manage the ObjectId
    /// </summary>
    public interface IScheduleDepObjIdItem
    {
        /// <summary>
        /// A plain int with a setter; 0 is not excluded.
        /// </summary>
        int Value { get; set; }
    }
}
