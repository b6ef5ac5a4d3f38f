/*
 * Declares Azure Table Storage entity types for job logs: alarm job runs, alarm recipients,
 * data-trigger executions and running state, replication, schedule and custom job results. Each
 * type derives from TableEntity, so its public read/write properties are stored as columns next to
 * PartitionKey and RowKey. Each type also overrides Equals and GetHashCode. Equals rejects any
 * object that isn't of the entity's type, then requires the same keys and the same data fields.
 * GetHashCode formats only the data fields into one labelled string and hashes it, so entries that
 * are equal under Equals still get equal hashes even though the keys are left out.
 */
using Microsoft.WindowsAzure.Storage.Table;
using System;

namespace PrireNor.Log.DA.Azure.Jobs
{
    
    /// <summary>
    /// Row describing one alarm job run; IdJob is stored as a column but takes no part in Equals or
    /// GetHashCode, so two entries differing only in IdJob compare equal.
    /// </summary>
    public class AlarmJobLogEntry : TableEntity
    {
        public int IdJob { get; set; }
        public int IdAlarm { get; set; }
       
        public DateTime RegisterDate { get; set; }
       
        public int? IdWorkflow { get; set; }
       
        public int? IdTask { get; set; }
       
        public int? IdCase { get; set; }
       
        public long? IdWorkItem { get; set; }
       
        public int? IdJobLog { get; set; }

     

        /// <summary>
        /// Each nullable id is compared through ?.Equals(...) == true, which yields true only when
        /// this entry's value is set and equal to the other's; the non-nullable IdAlarm and
        /// RegisterDate use plain ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            var entry = obj as AlarmJobLogEntry;
            if (entry == null)
            {
                return false;
            }

            // DateTime == compares ticks only, so two RegisterDate values with equal ticks but
            // different Kind count as equal.
            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                IdWorkflow?.Equals(entry.IdWorkflow) == true &&
                IdTask?.Equals(entry.IdTask) == true &&
                IdCase?.Equals(entry.IdCase) == true &&
                IdWorkItem?.Equals(entry.IdWorkItem) == true &&
                IdJobLog?.Equals(entry.IdJobLog) == true &&
                IdAlarm == entry.IdAlarm &&
                RegisterDate == entry.RegisterDate;
        }

        /// <summary>
        /// Labels such as "IdTas" keep neighbouring fields apart: IdTask 1 with IdCase 23 gives
        /// "IdTas1|IdCas23", while IdTask 12 with IdCase 3 gives "IdTas12|IdCas3". A null id
        /// formats as nothing after its label.
        /// </summary>
        public override int GetHashCode()
        {
            return $"IdWork{IdWorkflow}|IdTas{IdTask}|IdCas{IdCase}|IdWorI{IdWorkItem}|IdJob{IdJobLog}|IdAla{IdAlarm}|Reg{RegisterDate}".GetHashCode();
        }
    }

    /// <summary>
    /// Links a user to an alarm and an alarm job log row; all three ids are non-nullable ints
    /// compared with ==, so only the keys can fail the comparison through null.
    /// </summary>
    public class AlarmJobRecipientLogEntry : TableEntity
    {
        public int IdAlarmJobLog { get; set; }
        public int IdAlarm { get; set; }
        public int IdUser { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as AlarmJobRecipientLogEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                IdAlarmJobLog == entry.IdAlarmJobLog &&
                IdUser == entry.IdUser &&
                IdAlarm == entry.IdAlarm;
        }

        public override int GetHashCode()
        {
            return $"IdUser{IdUser}|IdAlarm{IdAlarm}|IdAlarmJobLog{IdAlarmJobLog}".GetHashCode();
        }
    }
    
    public class BADataTriggerExecutionLogEntry : TableEntity
    {
        public Guid GuidEntity { get; set; }

        public long EntitySurrogateKey { get; set; }

        public Guid? GuidDataTrigger { get; set; }

        public Guid GuidAction { get; set; }

        public DateTime? ExecutionDate { get; set; }

        public bool ExecutionResult { get; set; }

        public string ExecutionMessage { get; set; }

        public int EventType { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as BADataTriggerExecutionLogEntry;
            if (entry == null)
            {
                return false;
            }

            // ExecutionMessage uses string ==, which is ordinal and treats two null messages as
            // equal; GuidEntity and GuidAction are non-nullable Guids compared by value.
            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                GuidEntity == entry.GuidEntity &&
                GuidDataTrigger?.Equals(entry.GuidDataTrigger) == true &&
                GuidAction == entry.GuidAction &&
                ExecutionDate?.Equals(entry.ExecutionDate) == true &&
                ExecutionResult == entry.ExecutionResult &&
                ExecutionMessage == entry.ExecutionMessage &&
                EventType == entry.EventType &&
                EntitySurrogateKey == entry.EntitySurrogateKey;
        }
        public override int GetHashCode()
        {
            return $"GEn{GuidEntity}|EntSurKey{EntitySurrogateKey}|GDataTri{GuidDataTrigger}|GAct{GuidAction}|ExDate{ExecutionDate}|ExRes{ExecutionResult}|ExMess{ExecutionMessage}|EvType{EventType}".GetHashCode();
        }

    }

    /// <summary>
    /// RunningState is stored as a plain int with no range enforced here; StartRunTime and
    /// EndRunTime are nullable and go through the same ?.Equals(...) == true check as other
    /// nullable fields.
    /// </summary>
    public class BADataTriggerJobRunningEntry : TableEntity
    {
        public int RunningState { get; set; }

        public DateTime? StartRunTime { get; set; }

        public DateTime? EndRunTime { get; set; }

        public int RetryingCount { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as BADataTriggerJobRunningEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                RunningState == entry.RunningState &&
                StartRunTime?.Equals(entry.StartRunTime) == true &&
                EndRunTime?.Equals(entry.EndRunTime) == true &&
                RetryingCount == entry.RetryingCount;
        }
        public override int GetHashCode()
        {
            return $"RunState{RunningState}|Star{StartRunTime}|End{EndRunTime}|Retry{RetryingCount}".GetHashCode();
        }

    }

    /// <summary>
    /// Replication and schedule results share one shape: date, success flag, message and a nullable
    /// Guid. These entries compare equal only when both carry the same Guid.
    /// </summary>
    public class BARepLogEntry : TableEntity
    {
        public DateTime RepExecutionDate { get; set; }

        public bool RepExecutionResult { get; set; }

        public string RepExecutionMessage { get; set; }

        public Guid? GuidReplication { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as BARepLogEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                RepExecutionDate == entry.RepExecutionDate &&
                RepExecutionResult == entry.RepExecutionResult &&
                RepExecutionMessage == entry.RepExecutionMessage &&
                GuidReplication?.Equals(entry.GuidReplication) == true;
        }

        public override int GetHashCode()
        {
            return $"ReExDa{RepExecutionDate}|ReExRe{RepExecutionResult}|ReExMe{RepExecutionMessage}|GRep{GuidReplication}".GetHashCode();
        }

    }

    public class BAScheduleLogEntry : TableEntity
    {
        public DateTime SchedExecutionDate { get; set; }

        public bool SchedExecutionResult { get; set; }

        public string SchedExecutionMessage { get; set; }

        public Guid? GuidSchedule { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as BAScheduleLogEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                GuidSchedule?.Equals(entry.GuidSchedule) == true &&
                SchedExecutionMessage == entry.SchedExecutionMessage &&
                SchedExecutionResult == entry.SchedExecutionResult &&
                SchedExecutionDate == entry.SchedExecutionDate;
        }
        public override int GetHashCode()
        {
            return $"SchExDa{SchedExecutionDate}|SchExRe{SchedExecutionResult}|SchMe{SchedExecutionMessage}|GSch{GuidSchedule}".GetHashCode();
        }

    }

    /// <summary>
    /// Declared without an access modifier, so the class is internal and usable only inside its
    /// assembly; GuidLog is a non-nullable Guid, and all four data fields take part in Equals and
    /// the hash.
    /// </summary>
    class CustomJobLogEntry : TableEntity
    {
        public DateTime JobExecutionDate { get; set; }

        public bool JobExecutionResult { get; set; }

        public string JobExecutionMessage { get; set; }

        public Guid GuidLog { get; set; }

        public override bool Equals(object obj)
        {
            var entry = obj as CustomJobLogEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                JobExecutionDate == entry.JobExecutionDate &&
                JobExecutionResult == entry.JobExecutionResult &&
                JobExecutionMessage == entry.JobExecutionMessage &&
                GuidLog == entry.GuidLog;
        }
        public override int GetHashCode()
        {
            return $"JobExDa{JobExecutionDate}|JobExRe{JobExecutionResult}|JobExMe{JobExecutionMessage}|GLog{GuidLog}".GetHashCode();
        }

    }

}
