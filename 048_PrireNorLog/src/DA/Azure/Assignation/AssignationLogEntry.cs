/*
 * Holds one assignation log row as a table storage entity, with the log ids and entry date stored
 * beside the inherited PartitionKey and RowKey, and lets rows be compared by value.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Assignation
{
    public class AssignationLogEntry : TableEntity
    {
        public int IdWorkflow { get; set; }
        public int IdCase { get; set; }
        public int IdTask { get; set; }
        public long IdWorkItem { get; set; }
        public int IdUser { get; set; }
        public DateTime AlEntryDate { get; set; }
        public int? IdAssignationLogType { get; set; }

        public override bool Equals(object obj)
        {
            var info = obj as AssignationLogEntry;
            if (info == null)
            {
                return false;
            }
            else
            {
                // Two entries match only when both keys and every logged field agree; a null
                // PartitionKey or RowKey on this entry makes the result false.
                return PartitionKey?.Equals(info.PartitionKey) == true &&
                       RowKey?.Equals(info.RowKey) == true &&
                       IdWorkflow == info.IdWorkflow &&
                       IdCase == info.IdCase &&
                       IdTask == info.IdTask &&
                       IdWorkItem == info.IdWorkItem &&
                       IdUser == info.IdUser &&
                       AlEntryDate == info.AlEntryDate &&
                       IdAssignationLogType == info.IdAssignationLogType;
            }
        }

        public override int GetHashCode()
        {
            // The hash leaves out both keys, so entries that are equal under Equals, and so agree
            // on all these fields, always hash alike.
            return $"IdWorkFlow{IdWorkflow}|IdCase{IdCase}|IdTask{IdTask}|IdWorkItem{IdWorkItem}|IdUser{IdUser}|AlEntryDate{AlEntryDate}|IdAssignationLogType{IdAssignationLogType}".GetHashCode();
        }
    }
}
