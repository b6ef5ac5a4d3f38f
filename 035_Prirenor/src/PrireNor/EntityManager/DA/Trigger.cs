/*
 * Holds one trigger record for an entity: its GUID and surrogate key, event and trigger type
 * codes, read flag, optional data-trigger GUID and a data string. Equals and GetHashCode both use
 * all seven properties, so two instances with the same values are equal, for example as dictionary
 * keys or in set lookups.
 */
using System;

namespace Prirenor.EntityManager.DA
{
    public class Trigger
    {
        public Trigger(Guid entityGuid, long entitySurrogateKey, int eventType, bool readed, Guid? dataTriggerGUID, int triggerType, string data)            
        {
            EntityGuid = entityGuid;
            EntitySurrogateKey = entitySurrogateKey;
            EventType = eventType;
            Readed = readed;
            DataTriggerGUID = dataTriggerGUID;
            TriggerType = triggerType;
            Data = data;
        }

        public Guid EntityGuid { get; set; }

        public long EntitySurrogateKey { get; set; }

        public int EventType { get; set; }

        public bool Readed { get; set; }

        public Guid? DataTriggerGUID { get; set; }

        public int TriggerType { get; set; }

        public string Data { get; set; }


        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            // An exact type match is required, so an instance of a derived type never equals a
            // base Trigger, even with the same values.
            if (GetType() != obj.GetType())
            {
                return false;
            }

            Trigger other = (Trigger)obj;

            return this.EntityGuid == other.EntityGuid
                && this.EntitySurrogateKey == other.EntitySurrogateKey
                && this.EventType == other.EventType
                && this.Readed == other.Readed
                && this.DataTriggerGUID == other.DataTriggerGUID
                && this.TriggerType == other.TriggerType
                && this.Data == other.Data;
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing; for example, the first step gives 17*31 = 527
            // plus the GUID hash, and later multiplications can pass the int range.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + EntityGuid.GetHashCode();
                hash = hash * 31 + EntitySurrogateKey.GetHashCode();
                hash = hash * 31 + EventType;
                hash = hash * 31 + Readed.GetHashCode();
                // A null DataTriggerGUID hashes to 0, which agrees with Equals treating two nulls
                // as equal.
                hash = hash * 31 + DataTriggerGUID.GetHashCode();
                hash = hash * 31 + TriggerType;
                hash = hash * 31 + (Data == null ? 0 : Data.GetHashCode());
                return hash;
            }
        }
    }
}
