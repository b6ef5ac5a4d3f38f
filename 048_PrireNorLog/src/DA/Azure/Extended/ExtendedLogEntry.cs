/*
 * Defines the Table storage entity for one extended log line, with value equality over its keys
 * and fields.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace PrireNor.Log.DA.Azure.Extended
{
    public class ExtendedLogEntry : TableEntity
    {
        public string ElEntry { get; set; }
        public DateTime ElEntryDate { get; set; }
        public int IdCase { get; set; }
        public int IdExtendedLog { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is ExtendedLogEntry extendedLogObjectEntity)) return false;

            // A null PartitionKey or RowKey on this instance makes the result false, even when the
            // other side is also null.
            return PartitionKey?.Equals(extendedLogObjectEntity.PartitionKey) == true &&
                   RowKey?.Equals(extendedLogObjectEntity.RowKey) == true &&
                   ElEntry == extendedLogObjectEntity.ElEntry &&
                   ElEntryDate == extendedLogObjectEntity.ElEntryDate &&
                   IdCase == extendedLogObjectEntity.IdCase &&
                   IdExtendedLog == extendedLogObjectEntity.IdExtendedLog;
        }

        /// <summary>
        /// Hashes a string built from every field except the keys; objects that are equal under
        /// Equals share all of those fields, so their hashes match.
        /// </summary>
        public override int GetHashCode() =>
            $"{nameof(IdExtendedLog)}{IdExtendedLog}|{nameof(IdCase)}{IdCase}|{nameof(ElEntryDate)}{ElEntryDate}|{nameof(ElEntry)}{ElEntry}".GetHashCode();
    }
}
