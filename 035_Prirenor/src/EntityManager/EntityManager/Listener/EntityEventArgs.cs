/*
 * Carries the details of one inserted or updated entity record to EntityListener: the surrogate
 * key column and value, the written column values, the user and workitem ids, and flags that
 * decide whether a log entry is written or triggers are processed.
 */
using PrireNor.EntityManager;
using System;
using System.Collections.Generic;

namespace Prirenor.EntityManager.EntityManager.Listener
{
    public class EntityEventArgs : EventArgs
    {
        public EntityEventArgs(string surrogateKey, object surrogateKeyValue, Dictionary<string, CAttribData> columns, int id, long idWorkitem,
                               int idUser, Boolean disabledChange, Boolean disabled, Boolean logged, Boolean hasTrigger, Guid guidEnt)
        {
            SurrogateKey = surrogateKey;
            // TriggerManager converts this to Int64, so it must hold a numeric value.
            SurrogateKeyValue = surrogateKeyValue;
            // Keys are attribute names, and TriggerManager treats every key as changed.
            Columns = columns;
            Id = id;
            IdWorkitem = idWorkitem;
            IdUser = idUser;
            DisabledChange = disabledChange;
            Disabled = disabled;
            Logged = logged;
            HasTrigger = hasTrigger;
            GuidEnt = guidEnt;
        }

        public string SurrogateKey { get; set; }
        public object SurrogateKeyValue { get; set; }
        public Dictionary<string, CAttribData> Columns { get; set; }
        public int Id { get; set; }
        public long IdWorkitem { get; set; }
        public int IdUser { get; set; }
        public Boolean DisabledChange { get; set; }
        public Boolean Disabled { get; set; }
        public Boolean Logged { get; set; }
        public Boolean HasTrigger { get; set; }
        public Guid GuidEnt { get; set; }
    }
}
