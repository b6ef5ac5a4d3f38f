/*
 * Holds the Task a schedule depends on and exposes that Task's Id as the integer Value used when
 * serializing.
 */
using System;

using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Processes;

namespace PrireNor.PL.Entities.PrireNorObjects.Scheduling.Lobs.ScheduleDep.VOs.ScheduleDepObjIdItem
{
    public class ScheduleDepObjIdDepVOTask : IScheduleDepObjIdItem
    {
        private Task _taskRelatedStrongDependence;

        /// <summary>
        /// ReferencingMethod ById marks the Task as referenced by its id.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Task TaskRelatedStrongDependence
        {
            get { return _taskRelatedStrongDependence; } 
            set { _taskRelatedStrongDependence = value; }
        }

        /// <summary>
        /// The getter and the setter both go through the held Task, so reading Value throws if the
        /// Task is null, and setting it changes that Task's Id.
        /// </summary>
        public int Value
        {
            get {return _taskRelatedStrongDependence.Id;}
            set { _taskRelatedStrongDependence.Id = value; }
        }       
        
        public ScheduleDepObjIdDepVOTask(Task taskRelatedStrongDependence)
        {
            _taskRelatedStrongDependence = taskRelatedStrongDependence;
        }
    }
}
