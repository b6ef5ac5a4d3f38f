/*
 * Azure Table row for one entity log record; TableEntity supplies the partition key, row key and
 * timestamp, and the public properties below are stored as further columns.
 */
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace PrireNor.Log.DA.Azure.Entity
{
    public class EntityLogEntry : TableEntity
    {
        public int IdEntity { get; set; }
        public int IdSurrogateKey { get; set; }
        public long IdWorkItem { get; set; }
        public int IdUser { get; set; }
        public int IdEntLogOpType { get; set; }
        public bool? ElNewDisabled { get; set; }
        public DateTime? ElEntryDate { get; set; }
    }

}
