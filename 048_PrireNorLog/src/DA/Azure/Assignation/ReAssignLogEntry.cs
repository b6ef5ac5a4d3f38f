/*
 * Table Storage entity for one reassignment record, made of the keys inherited from TableEntity
 * plus the record's ids and assignment date as stored properties. Equality compares the keys and
 * all of these properties. The hash is built from the properties alone, which stays consistent
 * because equal entries have equal properties.
 */
using PrireNor.Log.Loggers.Assignation;
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Assignation
{
    public class ReAssignLogEntry : TableEntity
    {
        /// <summary>
        /// The public parameterless constructor lets the storage library create instances while
        /// reading query results, since TableQuery&lt;T&gt; requires new().
        /// </summary>
        public ReAssignLogEntry()
        {
            
        }

        public int IdWorkflow { get; set; }

        public int IdCase { get; set; }

        public int IdTask { get; set; }

        public long IdWorkItem { get; set; }

        public int IdOldUser { get; set; }

        public int IdNewUser { get; set; }

        public int IdAdmonUser { get; set; }

        public DateTime RlOldAssignDate { get; set; }

        public override bool Equals(object obj)
        {
            var logEntryObj = obj as ReAssignLogEntry;
            if (logEntryObj == null)
            {
                return false;
            }
            // If this entry's PartitionKey or RowKey is null, the result is false, even against an
            // identical copy. Timestamp and ETag are not compared.
            return PartitionKey?.Equals(logEntryObj.PartitionKey) == true
                   && RowKey?.Equals(logEntryObj.RowKey) == true
                   && IdWorkflow == logEntryObj.IdWorkflow
                   && IdCase == logEntryObj.IdCase
                   && IdTask == logEntryObj.IdTask
                   && IdWorkItem == logEntryObj.IdWorkItem
                   && IdOldUser == logEntryObj.IdOldUser
                   && IdNewUser == logEntryObj.IdNewUser
                   && IdAdmonUser == logEntryObj.IdAdmonUser
                   && RlOldAssignDate == logEntryObj.RlOldAssignDate;
        }

        public override int GetHashCode()
        {
            return $"IdWorkFlow{IdWorkflow}|IdCase{IdCase}|IdTask{IdTask}|IdWorkItem{IdWorkItem}|IdOldUser{IdOldUser}|IdNewUser{IdNewUser}|IdAdmonUser{IdAdmonUser}|RlOldAssignDate{RlOldAssignDate}".GetHashCode();
        }
    }
}
