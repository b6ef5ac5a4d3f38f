/*
 * Holds job schedules in a Hashtable whose public Add and Remove always throw, so only code in the
 * same assembly can change the contents, through InternalAdd and InternalRemove. Reads go through
 * a typed, get-only indexer that throws CSchedulerException when a key is absent or maps to null.
 * ToDictionary copies the entries into a new string-keyed generic dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using PrireNor.Defs;

using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon;

namespace PrireNor.Scheduler
{
	public class CJobSchedulesHashTable:Hashtable
	{

		/// <summary>
		/// Define the default accessor for the job table. 
		/// It protects the JobTable from deleting items directly
		/// Raises an exception if the Job was not found
		/// </summary>
		public CJobSchedule this[object oKey]
		{
			get
			{
				// Hashtable returns null for a missing key, so a missing key and a stored null
				// both end in the not-found exception.
				if(base[oKey]!=null)
				{
					return (CJobSchedule)base[oKey];
				}
				else
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.eJobSchHashtable_NotFound,
						CResources.GetResourceString("CJobSchHashTable_NotFound", "CJobSchedulesHashtable - Job Schedule not found."));
				}
			}
		}

		internal void InternalAdd(object oKey,object oValue)
		{
			// Goes to the base Add, which throws ArgumentException on a duplicate key.
			base.Add(oKey,oValue);
			
		}
		public override void Add(object oKey,object oValue)
		{
			throw new CSchedulerException( BaseApplicationException.ENumberError.eJobSchHashtable_NoAddDirect,
				CResources.GetResourceString("CJobSchHashTable_NoAddDirect", "CJobSchedulesHashTable - Adding directly to the job schedules collection is forbidden."));
		}

		internal void InternalRemove(object oKey)
		{
			base.Remove(oKey);
		}
		public override void Remove(object oKey)
		{
			throw new CSchedulerException( BaseApplicationException.ENumberError.eJobSchHashtable_NoDelDirect,
				CResources.GetResourceString("CJobSchHashTable_NoDelDirect", "CJobSchedulesHashTable - Deleting directly in the job schedules collection is forbidden."));
		}

        internal IDictionary<string, IJobSchedule> ToDictionary()
        {
            var output = new Dictionary<string, IJobSchedule>();
            foreach (var key in Keys)
            {
                // Every key must be a string or this cast throws InvalidCastException; Hashtable
                // keys are unique, so this Add cannot hit a duplicate.
                output.Add((string)key, (IJobSchedule)base[key]);
            }
            return output;            
        }
  }
}
