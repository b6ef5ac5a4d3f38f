/*
 * Keeps job steps in a Hashtable that refuses direct changes. The public Add and Remove always
 * throw CSchedulerException, and only same-assembly code can insert or delete, through InternalAdd
 * and InternalRemove. The typed indexer has no setter and throws when a key is absent or its value
 * is null. ToDictionary returns a string-keyed copy of the steps.
 */
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Defs;

namespace PrireNor.Scheduler
{
    public class CJobStepsHashTable : Hashtable
    {

        /// <summary>
        /// Define the default accessor for the job table. 
        /// It protects the JobTable from deleting items directly
        /// Raises an exception if the Job was not found
        /// </summary>
        public CJobStep this[object oKey]
        {
            get
            {
                // A null from the base indexer means either no such key or a null value; both
                // raise the not-found error, so callers never receive null.
                if (base[oKey] != null)
                {
                    return (CJobStep)base[oKey];
                }
                else
                {
                    throw new CSchedulerException(BaseApplicationException.ENumberError.eJobStepsHachTable_NotFound,
                        CResources.GetResourceString("CJobStepsHachTable_NotFound", "CJobStepsHashtable - Job Step not found."));
                }
            }
        }

        internal void InternalAdd(object oKey, object oValue)
        {
            // A duplicate key makes the base Add throw ArgumentException.
            base.Add(oKey, oValue);

        }
        public override void Add(object oKey, object oValue)
        {
            throw new CSchedulerException(BaseApplicationException.ENumberError.eJobStepsHachTable_NoAddDirect,
                CResources.GetResourceString("CJobStepsHachTable_NoAddDirect", "CJobStepsHashTable - Adding directly to the job steps collection is forbidden."));
        }

        internal void InternalRemove(object oKey)
        {
            // Hashtable.Remove does nothing for a key that is not present.
            base.Remove(oKey);
        }
        public override void Remove(object oKey)
        {
            throw new CSchedulerException(BaseApplicationException.ENumberError.eJobStepsHachTable_NoDelDirect,
                CResources.GetResourceString("CJobStepsHachTable_NoDelDirect", "CJobStepsHashTable - Deleting directly in the job steps collection is forbidden."));
        }

        internal Dictionary<string, IJobStep> ToDictionary()
        {
            var output = new Dictionary<string, IJobStep>();
            foreach (var key in Keys)
            {
                // A non-string key makes this cast throw InvalidCastException; the dictionary is a
                // new instance, so edits to it do not reach the table.
                output.Add((string)key, (IJobStep)base[key]);
            }
            return output;
        }
    }
}
