using System;

namespace Prirenor.Interfaces.Scheduler.Triggers
{
    /// <summary>
    /// Trigger object of Prirenor.Interfaces.DataTriggers
    /// Parameters is serialized to JSON string
    /// </summary>
    public class Trigger : BaseJob
    {
        /// <summary>
        /// This class has no JsonProperty attributes, so it serializes with its C# property names,
        /// unlike the other records.
        /// </summary>
        public int IdJob { get; set; }

        /// <summary>
        /// Object Entity that triggers
        /// </summary>
        public Guid EntityGuid { get; set; }

        /// <summary>
        /// Surrogate key of Entity that triggers
        /// </summary>
        public long EntitySurrogateKey { get; set; }

        /// <summary>
        /// Event of entity that generates trigger (New, Update, Delete)
        /// Integers correspond to TriggerEventTypes
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// Whether full information has been collected if is not indicated some information of trigger has been entered
        /// </summary>
        public bool Readed { get; set; }

        /// <summary>
        /// Data trigger that generated this
        /// This is NULL if the trigger is associated with process trigger
        /// </summary>
        public Guid? DataTriggerGUID { get; set; }

        /// <summary>
        /// TYpe of trigger
        /// Integers correspond to TriggerTypes
        /// </summary>
        public int TriggerType { get; set; }

        /// <summary>
        /// Information for execute the triggers
        /// For Data Trigger. For example: "szItemActivityGUID={******-***}"
        /// For Process Trigger. For examlple: "activityState=0&idTask={****}"
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Hangfire background job Id.
        /// It's cached in the table but the entire hangfire info is in hangfire tables
        /// </summary>
        public string BackgroundJobId { get; set; }

        /// <summary>
        /// Value equality over the entity, event, type and data fields. IdJob, BackgroundJobId and
        /// the BaseJob settings are ignored, so two triggers queued separately for the same event
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Exact type match, so a subclass instance never equals a base Trigger even when every
            // field matches.
            if (this.GetType() != obj.GetType())
                return false;

            var objTrigger = (Trigger)obj;

            // Data is compared as an ordinal string, so the same parameters in a different order
            // compare as different.
            if (this.EntityGuid == objTrigger.EntityGuid &&
                this.EntitySurrogateKey == objTrigger.EntitySurrogateKey &&
                this.EventType == objTrigger.EventType &&
                this.Readed == objTrigger.Readed &&
                this.DataTriggerGUID == objTrigger.DataTriggerGUID &&
                this.TriggerType == objTrigger.TriggerType &&
                this.Data == objTrigger.Data)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the same fields Equals compares, so equal triggers hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + EntityGuid.GetHashCode();
                hash = hash * 31 + EntitySurrogateKey.GetHashCode();
                hash = hash * 31 + EventType;
                hash = hash * 31 + Readed.GetHashCode();
                hash = hash * 31 + DataTriggerGUID.GetHashCode();
                hash = hash * 31 + TriggerType;
                hash = hash * 31 + (Data == null ? 0 : Data.GetHashCode());
                return hash;
            }
        }
    }
}
