/*
 * Loads due internal workflow jobs and is registered as a singleton default implementation. The
 * explicit interface method swaps its arguments and calls the public GetJobsForRunning. That
 * method reads a DataSet from the Data job adapter and turns each JOBS row, with its schedule and
 * step child rows, into a CJob through CJobFactory.
 */
using System;
using System.Data;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces;
using Prirenor.DA;
using Prirenor.DataStore;

namespace PrireNor.Scheduler
{
  [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
  internal class PrirenorJobSelector : IJobSelector<IPrirenorJob>, IPrirenorJobSelector
  {
    #region IJobSelector implementation
    CJob[] IJobSelector<IPrirenorJob>.GetJobsForRunning(int blockSize, DateTime fromDate)
    {
      // The two methods take their arguments in different orders, so blockSize is passed on as
      // batchSize here.
      return this.GetJobsForRunning(fromDate, blockSize);
    }
    #endregion

    /// <summary>
    /// Load the internal workflow jobs that must run
    /// </summary>
    /// <param name="dFromDate">From date.</param>
    /// <param name="batchSize">Batch size</param>
    /// <returns></returns>
    public Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] GetJobsForRunning(DateTime dFromDate, int batchSize = 20)
    {
      JobContentType contentType = JobContentType.Data;

      CJobAdapterDA jobDA = CJobFactory.CreateJobDA(contentType);

      CJob[] jobArray = null;

      // A batchSize of 20 applies when callers omit it, and the adapter receives the value
      // unchanged.
      DataSet set = jobDA.GetJobsForRunning(dFromDate, batchSize);

      // A null DataSet returns an empty array instead of null.
      if (set == null)
      {
        return new CJob[0];
      }

      // Requires a JOBS table; the array matches its row count, and counter fills it in row order.
      jobArray = new CJob[set.Tables["JOBS"].Rows.Count];
      int counter = 0;

      foreach (DataRow rowjob in set.Tables["JOBS"].Rows)
      {

        // The enabled argument is always false here. A null description falls back to jobName,
        // missing creator, case and work item ids become -1, and a missing next run time becomes
        // DateTime.MinValue.
        jobArray[counter] = CJobFactory.CreateJob(
            contentType,
            Convert.ToInt32(rowjob["idJob"]),
            (string)rowjob["jobName"],
            rowjob["jobDescription"] != DBNull.Value ? (string)rowjob["jobDescription"] : (string)rowjob["jobName"],
            (JobType)(int.Parse(rowjob["jobType"].ToString())),
            (DateTime)rowjob["jobCreationDate"],
            false,
            rowjob["idCreatorUser"] != DBNull.Value ? Convert.ToInt32(rowjob["idCreatorUser"]) : -1,
            rowjob["jobNextRunTime"] != DBNull.Value ? (DateTime)rowjob["jobNextRunTime"] : DateTime.MinValue,
            rowjob["idCase"] != DBNull.Value ? Convert.ToInt32(rowjob["idCase"]) : -1,
            rowjob["idWorkItem"] != DBNull.Value ? Convert.ToInt64(rowjob["idWorkItem"]) : -1
           );

        // Schedules are taken from the FK_JOB_JOBSCH relation; a null occurrence count or schedule
        // type becomes -1.
        foreach (DataRow rowSchedule in rowjob.GetChildRows("FK_JOB_JOBSCH"))
        {
          jobArray[counter].AttachSchedule(
              Convert.ToInt32(rowSchedule["idJobSchedule"]),
              (string)rowSchedule["schName"],
              Convert.ToBoolean(rowSchedule["schRecurring"]),
              (DateTime)rowSchedule["schStartDate"],
              rowSchedule["schOccurs"] != DBNull.Value ? Convert.ToInt32(rowSchedule["schOccurs"]) : -1,
              rowSchedule["idSchType"] != DBNull.Value ? Convert.ToInt32(rowSchedule["idSchType"]) : -1);

        }

        foreach (DataRow rowSteps in rowjob.GetChildRows("FK_JOB_JOBSTEP"))
        {
          // A missing run-as user maps to 0 and missing code to null. Convert.ToByte makes a
          // jsOrder outside 0 to 255 throw OverflowException, and OnStepSuccess and OnStepFailure
          // are parsed from text into OnEndStep.
          jobArray[counter].AttachStep(
              Convert.ToInt32(rowSteps["idJobStep"]),
              (string)rowSteps["jsName"],
              rowSteps["jsDescription"] != DBNull.Value ? (string)rowSteps["jsDescription"] : (string)rowSteps["jsName"],
              rowSteps["jsCode"] != DBNull.Value ? (string)rowSteps["jsCode"] : null,
              rowSteps["idRunAsUser"] != DBNull.Value ? Convert.ToInt32(rowSteps["idRunAsUser"]) : 0,
              (int)Convert.ToByte(rowSteps["jsOrder"]),
              (OnEndStep)Convert.ToInt32(rowSteps["OnStepSuccess"].ToString()),
              (OnEndStep)Convert.ToInt32(rowSteps["OnStepFailure"].ToString()));

        }
        // Incremented once per job row, after its schedules and steps are attached.
        counter++;
      }
      return jobArray;
    }
  }
}
