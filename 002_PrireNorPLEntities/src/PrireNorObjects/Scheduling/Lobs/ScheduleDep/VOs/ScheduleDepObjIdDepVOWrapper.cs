/*
 * Binds ScheduleDepObjIdVO to a Schedule, with ScheduleDepObjIdDepManagerVO as converter and int
 * as the stored form; both constructors only forward to ValueObjectWrapper.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.ManagerVO;
using PrireNor.PL.PersistenceEngine;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs
{
    public class ScheduleDepObjIdDepVOWrapper : ValueObjectWrapper<Schedule, ScheduleDepObjIdVO, ScheduleDepObjIdDepManagerVO,int>
    {
        /// <summary>
        /// Builds from the stored integer form.
        /// </summary>
        public ScheduleDepObjIdDepVOWrapper(Schedule bussinessEntity, int serializeFormat, IPersistenceManager persistenceManager)
            : base(bussinessEntity, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Builds from a value object that already exists, instead of the stored integer.
        /// </summary>
        public ScheduleDepObjIdDepVOWrapper(Schedule bussinessEntity, ScheduleDepObjIdVO valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }
    }
}
