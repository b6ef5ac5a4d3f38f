/*
 * Defines an assembly-internal Table storage entity for one job run: job id, execution date,
 * success flag and message.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace PrireNor.Log.DA.Azure.Jobs
{
    class JobLogEntry : TableEntity
    {
        public int IdJob { get; set; }

        public DateTime JobExecutionDate { get; set; }

        public bool JobExecutionResult { get; set; }

        public string JobExecutionMessage { get; set; }
    }
}
