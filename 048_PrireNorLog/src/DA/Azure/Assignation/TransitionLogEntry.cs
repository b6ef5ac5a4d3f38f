/*
 * Maps one transition log record to a table storage row, holding the case, transition, user, entry
 * date and optional from/to work items and transition type, beside the PartitionKey and RowKey
 * inherited from TableEntity.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Assignation
{
    public class TransitionLogEntry : TableEntity
    {
        public int IdCase { get; set; }
        public long IdTransition { get; set; }
        public int IdUser { get; set; }
        public DateTime TlEntryDate { get; set; }
        public long? IdWorkItemFrom{ get; set; }
        public long? IdWorkItemTo { get; set; }
        public int? IdTransitionType { get; set; }

        /// <summary>
        /// Two entries are equal when both keys and every data field except IdUser match; a null
        /// key on this instance makes the result false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entry = obj as TransitionLogEntry;
            if (entry == null) return false;
            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                IdCase == entry.IdCase &&
                IdTransition == entry.IdTransition && TlEntryDate == entry.TlEntryDate
                && IdWorkItemFrom == entry.IdWorkItemFrom
                && IdWorkItemTo == entry.IdWorkItemTo
                && IdTransitionType == entry.IdTransitionType;
        }

        /// <summary>
        /// Hashes a string built from the compared data fields, leaving out the keys, so equal
        /// entries hash alike; a null id adds only its label, as "|IdWorkItemTo".
        /// </summary>
        public override int GetHashCode() => ($"IdCase{IdCase}" + 
               $"|IdTransition{IdTransition}" + 
               $"|TlEntryDate{TlEntryDate}" +
               $"|IdWorkItemFrom{IdWorkItemFrom}" +
               $"|IdWorkItemTo{IdWorkItemTo}" +
               $"|IdTransitionType{IdTransitionType}").GetHashCode();
    }
}
