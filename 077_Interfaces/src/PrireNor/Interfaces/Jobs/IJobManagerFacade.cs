using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Job manager facade interface.
    /// </summary>
    public interface IJobManagerFacade
    {
        /// <summary>
        /// Disables a Job Type (ej: DataTrigger).
        /// </summary>
        /// <param name="jobType"> Field to tell what type of job the user wants to enable / disable </param>
        void DisableJobType(Prirenor.UtilCommon.Scheduler.Enum.JobType jobType);

        /// <summary>
        /// Enables a Job Type (ej: DataTrigger).
        /// </summary>
        /// <param name="jobType"> Field to tell what type of job the user wants to enable / disable </param>
        void EnableJobType(Prirenor.UtilCommon.Scheduler.Enum.JobType jobType);

        /// <summary>
        /// Get the jobs of a Job Type with the minimun necesary for the grilla in Manage Jobs.
        /// </summary>
        /// <param name="jobType"> Field to tell what type of job the user wants to enable / disable </param>
        /// <param name="bExecuted">Whether we want executed or not executed</param>
        /// <returns>The jobs with the minimun necesary for the grilla in Manage Jobs.</returns>
        DataTable GetJobs(Prirenor.UtilCommon.Scheduler.Enum.JobType jobType, bool bExecuted);

        /// <summary>
        /// Get the jobs of a RPA Job Type with the minimun necesary for the grilla in Manage Jobs.
        /// </summary>
        /// <param name="jobType"> Field to tell what type of job the user wants to enable / disable </param>
        /// <param name="bExecuted">Whether we want executed or not executed</param>
        /// <param name="enabled">IF we want enabled jobs or not</param>
        /// <returns>The jobs with the minimun necesary for the grilla in Manage Jobs.</returns>
        DataTable GetRpaJobs(Prirenor.UtilCommon.Scheduler.Enum.JobType jobType, bool bExecuted, bool enabled);

        /// <summary>
        /// Get the jobs of a RPA Job Type and for a specific Prirenor Task with the minimun necesary for the grilla in Manage Jobs.
        /// </summary>
        /// <returns>The jobs with the minimun necesary for the grilla in Manage Jobs.</returns>
        DataTable GetRpaJobsByTask();

        /// <summary>
        /// Gets a <see cref="List{JobTypeInfo}" /> with all the types enabled or disabled for selected type job(Data Trigger/Process Trigger).
        /// </summary>
        /// <returns>The trigger types.</returns>
        List<JobTypeInfo> GetJobTypes();

        /// <summary>
        /// Get a job according to id.
        /// </summary>
        /// <param name="jobId"> Job Id </param>
        /// <returns> An Ijob with the job info </returns>
        Prirenor.UtilCommon.Scheduler.Interfaces.IJob GetJob(int jobId);

        /// <summary>
        /// Updates a job.
        /// </summary>
        /// <param name="jobState">State of the job.</param>
        void UpdateJob(JobInfo jobState);

        /// <summary>
        /// Get the exectution log of a job.
        /// </summary>
        /// <param name="job">The job.</param>
        /// <returns>Execution log in a DataTable format.</returns>
        DataTable GetExecutionLog(Prirenor.UtilCommon.Scheduler.Interfaces.IJob job);

        /// <summary>
        /// Get the Scheduler of a job
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        Dictionary<string, Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule> GetJobSchedules(int jobId);

        /// <summary>
        /// Get the Step of a job.
        /// </summary>
        /// <param name="jobId"></param>
        /// <returns></returns>
        Dictionary<string, Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep> GetJobSteps(int jobId);

        /// <summary>
        /// Enables the Asynchronous RPA Jobs by Task.
        /// </summary>
        /// <param name="idWFClass">Identifier WFClass</param>
        /// <param name="idTask">Identifier Task</param>
        /// <param name="nextRunTime">Next Run Time</param>
        /// <returns></returns>
        bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, System.DateTime nextRunTime);

        /// <summary>
        /// Gets the Asynchronous RPA Jobs by Task.
        /// </summary>
        /// <param name="idWFClass">Identifier WFClass</param>
        /// <param name="idTask">Identifier Task</param>
        /// <param name="nextRunTime">Next Run Time</param>
        /// <returns></returns>
        DataTable GetAsyncRpaJobsByTask(int idWFClass, int idTask, System.DateTime nextRunTime);

        /// <summary>
        /// Deletes custom job data.
        /// </summary>
        /// <param name="id">The id of the job.</param>
        void DeleteCustomJobData(System.Guid id);
    }
}
