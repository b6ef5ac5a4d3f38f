/*
 * Defines the table entity stored for each archiving log record, with value equality over its keys
 * and every data field.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Audit
{
    public class ArchivingLogEntry:TableEntity
    {
        public Guid IdPackege { get; set; }
        public Guid? IdCase { get; set; }
        public bool IsSuccess { get; set; }
        public DateTime LogData { get; set; }
        public string LogMessage { get; set; }

        public override bool Equals(object obj)
        {
            var rule = obj as ArchivingLogEntry;
            if (rule == null)
                return false;
            return PartitionKey?.Equals(rule.PartitionKey) == true &&
                   RowKey?.Equals(rule.RowKey) == true &&
                   IdPackege == rule.IdPackege &&
                   IdCase == rule.IdCase &&
                   IsSuccess == rule.IsSuccess &&
                   LogData == rule.LogData &&
                   LogMessage == rule.LogMessage;
        }

        /// <summary>
        /// The hash leaves out PartitionKey and RowKey, which Equals also checks, so equal objects
        /// still hash alike, while entries that differ only in their keys share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            string key = string.Format("IdPackege{0}|IdCase{1}|IsSuccess{2}|LogData{3}|LogMessage{4}", IdPackege, IdCase, IsSuccess, LogData, LogMessage);
            return key.GetHashCode();
        }
    }
}
