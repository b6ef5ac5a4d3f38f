/*
 * Defines the row stored in both auth log tables. It adds the log fields to the partition and row
 * keys inherited from TableEntity, and the storage client persists its public settable properties.
 * Equality compares the keys and every field, while the hash covers only the log fields, so two
 * equal entries always hash alike.
 */
using System;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Authentication
{
    public class AuthLogEntry : TableEntity
    {
        public string Domain { get; set; }

        public int IdUser { get; set; }

        public string UserName { get; set; }

        public string IpAddress { get; set; }

        /// <summary>
        /// Nullable, so a stored row without this property still loads.
        /// </summary>
        public int? IdAuthLogEventType { get; set; }

        public int? IdAuthLogEventSubType { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// Each string is compared through ?. and == true, so a null on this side makes the entries
        /// unequal, even when both values are null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var logEntry = obj as AuthLogEntry;

            return logEntry != null &&
                   PartitionKey?.Equals(logEntry.PartitionKey) == true &&
                   RowKey?.Equals(logEntry.RowKey) == true &&
                   Domain?.Equals(logEntry.Domain) == true &&
                   IdUser == logEntry.IdUser &&
                   UserName?.Equals(logEntry.UserName) == true &&
                   IpAddress?.Equals(logEntry.IpAddress) == true &&
                   IdAuthLogEventType == logEntry.IdAuthLogEventType &&
                   IdAuthLogEventSubType == logEntry.IdAuthLogEventSubType &&
                   Date == logEntry.Date;
        }

        /// <summary>
        /// Information on AuthLogEntry HashCode: As PartitionKey and RowKey are used to uniquely classify a row in Azure,
        /// there is no point in including these fields in the HashCode.
        /// </summary>
        public override int GetHashCode()
        {
            // Builds one delimited string from the log fields, such as "dcorp|IdU5|..." for domain
            // corp and user 5, and hashes it. Date is left out.
            return
                $"d{Domain}|IdU{IdUser}|u{UserName}|ip{IpAddress}|LET{IdAuthLogEventType}|LEST{IdAuthLogEventSubType}"
                    .GetHashCode();
        }
    }
}
