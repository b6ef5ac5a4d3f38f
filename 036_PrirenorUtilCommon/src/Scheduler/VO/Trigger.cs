/*
 * Describes a trigger record for a job, adding entity, event and payload fields to the retry
 * settings inherited from BaseJob, with value equality over its trigger content.
 */
using System;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace Prirenor.UtilCommon.Scheduler.VO
{
    public class Trigger:BaseJob
    {
        public int IdJob { get; set; }
        public Guid EntityGuid { get; set; }
        public long EntitySurrogateKey { get; set; }
        public int EventType { get; set; }
        public bool Readed { get; set; }
        public Guid? DataTriggerGUID { get; set; }
        public int TriggerType { get; set; }
        public string Data { get; set; }
        public string BackgroundJobId { get; set; }

        /// <summary>
        /// Two triggers are equal when their runtime types match and EntityGuid,
        /// EntitySurrogateKey, EventType, Readed, DataTriggerGUID, TriggerType and Data match;
        /// IdJob, BackgroundJobId and inherited fields are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (GetType() != obj.GetType()) { return false; }
            var other = (Trigger)obj;
            if (EntityGuid == other.EntityGuid
                && EntitySurrogateKey == other.EntitySurrogateKey
                && EventType == other.EventType
                && Readed == other.Readed
                && DataTriggerGUID == other.DataTriggerGUID
                && TriggerType == other.TriggerType
                && Data == other.Data)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mixes exactly the fields compared in Equals, so equal triggers hash alike; unchecked
        /// lets the multiply-add wrap instead of throwing on overflow.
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
                // A null DataTriggerGUID hashes as 0, as a null Data does below.
                hash = hash * 31 + DataTriggerGUID.GetHashCode();
                hash = hash * 31 + TriggerType;
                hash = hash * 31 + (Data == null ? 0 : Data.GetHashCode());
                return hash;
            }
        }
    }
}
