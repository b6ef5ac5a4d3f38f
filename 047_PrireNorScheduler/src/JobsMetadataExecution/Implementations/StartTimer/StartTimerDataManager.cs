using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Scheduler.StartTimer;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.StartTimer
{
    /// <summary>
    /// Reads the start timers' run data: the next run time that ScheduleDA stores per start timer in
    /// BASCHEDULEDATA (keyed by guidSchedule = the start timer's guid), and whether a task's workflow is active.
    /// Written after ReplicationDataManager (BAREPDATA) and ScheduleDA.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class StartTimerDataManager : IStartTimerDataManager
    {
        /// <summary>
        /// Reads every stored start timer run time, including rows with a null value. Rows of the
        /// old scheduler (keyed by object id, without a guid) are not start timers of the metadata.
        /// </summary>
        public List<StartTimerJob> GetStartTimerJobData()
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                var sbQuery = @"SELECT sd.schedNextRunTime, sd.guidSchedule AS guid FROM BASCHEDULEDATA sd WHERE sd.guidSchedule IS NOT NULL";
                var queryResult = dataProvider.RunQuery(sbQuery, "DATARESULT");

                dataProvider.Dispose();
                return ConvertDataSetToStartTimerJobList(queryResult);
            }
            catch (ProviderException e)
            {
                throw ProviderException(e.Message, dataProvider);
            }
        }

        /// <summary>
        /// The start timers whose stored run time is at or before fromDate, so overdue runs are picked up as well.
        /// </summary>
        public List<StartTimerJob> GetStartTimerJobsForExecution(DateTime fromDate)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                dataProvider.AddParameter("@schedNextRunTime", EDataType.DateTime, 0, fromDate);
                var sbQuery = @"SELECT sd.schedNextRunTime, sd.guidSchedule AS guid FROM BASCHEDULEDATA sd WHERE sd.guidSchedule IS NOT NULL AND sd.schedNextRunTime <= @schedNextRunTime";
                var queryResult = dataProvider.RunQuery(sbQuery, "DATARESULT");

                dataProvider.Dispose();
                return ConvertDataSetToStartTimerJobList(queryResult);
            }
            catch (ProviderException e)
            {
                throw ProviderException(e.Message, dataProvider);
            }
        }

        /// <summary>
        /// Whether the workflow of the task is active (as ScheduleDA's addScheduleExtendedInfo, by the task's guid);
        /// no matching row gives false.
        /// </summary>
        public bool GetIfTaskOnActiveWorkFlow(Guid guidTask)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                dataProvider.AddParameter("@guidTask", EDataType.Guid, 0, guidTask);
                var sbQuery = @"SELECT WORKFLOW.wfActive FROM WORKFLOW INNER JOIN TASK ON (TASK.idWorkflow = WORKFLOW.idWorkflow) WHERE TASK.guidTask = @guidTask";

                var wfActive = Convert.ToBoolean(dataProvider.RunQueryScalar(sbQuery));
                dataProvider.Dispose();
                return wfActive;
            }
            catch (ProviderException e)
            {
                throw ProviderException(e.Message, dataProvider);
            }
        }

        /// <summary>
        /// Returns rather than throws, as ReplicationDataManager's; a null provider is tolerated.
        /// </summary>
        private ProviderException ProviderException(string exceptionMessage, IDataProvider dataProvider)
        {
            if (dataProvider != null)
                dataProvider.Dispose();

            return new ProviderException(exceptionMessage);
        }

        private List<StartTimerJob> ConvertDataSetToStartTimerJobList(DataSet queryResult)
        {
            var startTimerJobResponse = new List<StartTimerJob>();
            foreach (DataRow row in queryResult.Tables["DATARESULT"].Rows)
            {
                startTimerJobResponse.Add(new StartTimerJob
                {
                    IdJob = Guid.Parse(row["guid"].ToString()),
                    NextRunTime = (row["schedNextRunTime"] == DBNull.Value ? DateTime.MinValue : (DateTime)row["schedNextRunTime"]),
                });
            }

            return startTimerJobResponse;
        }
    }
}
