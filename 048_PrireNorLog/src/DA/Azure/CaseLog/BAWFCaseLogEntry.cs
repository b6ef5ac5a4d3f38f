/*
 * Azure Table row that stores a case id, a rad number and an entry date; TableEntity supplies the
 * keys and timestamp.
 */
using System;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.CaseLog
{
    class BAWFCaseLogEntry : TableEntity
    {
        public int IdCase { get; set; }
        public string RadNumber { get; set; }
        public DateTime WfCaseLogEntryDate { get; set; }

    }
}
