/*
 * Converts between the integer stored for a Schedule dependency and a ScheduleDepObjIdVO that
 * wraps a Task.
 */
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs;
using PrireNor.PL.Entities.PrireNorObjects.Processes;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.ManagerVO
{
    public class ScheduleDepObjIdDepManagerVO : IValueObjectManager<Schedule, ScheduleDepObjIdVO, int>
    {            
        public ScheduleDepObjIdVO Deserialize(Schedule businessEntity, int valueLob, IPersistenceManager persistenceManager, AdviseDictionary errorList)
        {
            // The stored integer is taken as a Task id and loaded through the persistence manager,
            // then wrapped as the Task item of the value object.
            Task taskRelatedStrongDependence = persistenceManager.Load<Task>(valueLob);
            IScheduleDepObjIdItem item = new PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs.ScheduleDepObjIdItem.ScheduleDepObjIdDepVOTask(taskRelatedStrongDependence);
            return new ScheduleDepObjIdVO(item);
        }

        public int Serialize(ScheduleDepObjIdVO valueObject)
        {
            // Returns the item's Value, which is the Task's Id, so a Task with Id 42 serializes to
            // 42 and deserializes back to that Task.
            return valueObject.ScheduleDepObjIdItem.Value;
        }        
    }
}
