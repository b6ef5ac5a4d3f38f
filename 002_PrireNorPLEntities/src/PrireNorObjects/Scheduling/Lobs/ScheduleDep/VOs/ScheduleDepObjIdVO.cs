/*
 * Value object holding one IScheduleDepObjIdItem, whose Value the manager reads to get the stored
 * integer.
 */
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs
{
    public class ScheduleDepObjIdVO : IValueObject
    {
        private IScheduleDepObjIdItem _scheduleDepObjIdItem;

        public IScheduleDepObjIdItem ScheduleDepObjIdItem
        {
            get { return _scheduleDepObjIdItem; }
            set { _scheduleDepObjIdItem = value; }
        }

        /// <summary>
        /// The item is kept as given, with no null check.
        /// </summary>
        public ScheduleDepObjIdVO(IScheduleDepObjIdItem scheduleDepObjIdItem)
        {
            _scheduleDepObjIdItem = scheduleDepObjIdItem;
        }
    }
}
