/*
 * Plain data holder with two Guid properties and a task type, and no behavior.
 */
using PrireNor.Defs;
using System;

namespace PrireNor.EntityManager.Triggers
{
    public class InternalDataTrigger
    {
        public Guid GuidEnt { get; set; }

        public Guid GuidProcessTrigger { get; set; }

        public ETaskType TaskType { get; set; }
    }
}
