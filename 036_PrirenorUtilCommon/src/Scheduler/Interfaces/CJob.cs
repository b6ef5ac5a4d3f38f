using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe a Job
    /// </summary>
    public interface CJob : IJob, IDisposable
    {
        /// <summary>
        /// Gets or sets the dply job.
        /// </summary>
        /// <value>
        /// The dply job.
        /// </value>
        int DplyJob { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>
        /// The modified date.
        /// </value>
        DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Sets the enabled.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        void SetEnabled(bool enabled);

        /// <summary>
        /// Sets the next run time.
        /// </summary>
        /// <param name="nextRunTime">The next run time.</param>
        void SetNextRunTime(DateTime nextRunTime);

        /// <summary>
        /// Sets the steps.
        /// </summary>
        /// <param name="steps">The steps.</param>
        void SetSteps(IReadOnlyDictionary<string, IJobStep> steps);

        /// <summary>
        /// Sets the schedules.
        /// </summary>
        /// <param name="schedules">The schedules.</param>
        void SetSchedules(IReadOnlyDictionary<string, IJobSchedule> schedules);

        /// <summary>
        /// Registers a new job step in the database.
        /// </summary>
        /// <param name="sName">Job step name.</param>
        /// <param name="sCode">Job code block associated with the step.</param>
        /// <param name="iOrder">Job order.</param>
        /// <param name="iOnStepSuccess">Public enum OnEndStep.</param>
        /// <param name="iOnStepFailure">Public enum OnEndStep.</param>
        /// <returns>
        /// A <see cref="CJobStep"/> object.
        /// </returns>
        CJobStep AddJobStep(
            string sName,
            string sCode,
            int iOrder,
            OnEndStep iOnStepSuccess,
            OnEndStep iOnStepFailure);

        /// <summary>
        /// Registers a new job step in the database.
        /// </summary>
        /// <param name="sName">Job step name.</param>
        /// <param name="sDescription">Job step description.</param>
        /// <param name="sCode">Job code block associated with the step.</param>
        /// <param name="idRunAsUser">Id of the user that the step will be run as.</param>
        /// <param name="iOrder">Job order.</param>
        /// <param name="iOnStepSuccess">Public enum OnEndStep.</param>
        /// <param name="iOnStepFailure">Public enum OnEndStep.</param>
        /// <returns>
        /// A <see cref="CJobStep" /> object.
        /// </returns>
        CJobStep AddJobStep(
            string sName,
            string sDescription,
            string sCode,
            int idRunAsUser,
            int iOrder,
            OnEndStep iOnStepSuccess,
            OnEndStep iOnStepFailure);

        /// <summary>
        /// Registers a new job step in the database.
        /// </summary>
        /// <param name="sName">Step name.</param>
        /// <param name="sDescription">Step description.</param>
        /// <param name="sCode">Step code.</param>
        /// <param name="idRunAsUser">Id of the user that the step will be run as.</param>
        /// <param name="iOrder">Step order.</param>
        /// <param name="iOnStepSuccess">Public enum OnEndStep.</param>
        /// <param name="iOnStepFailure">Public enum OnEndStep.</param>
        /// <param name="RuleGuid">Guid of the Rule.</param>
        /// <returns>
        /// A <see cref="CJobStep" /> object.
        /// </returns>
        CJobStep AddJobStep(
            string sName,
            string sDescription,
            string sCode,
            int idRunAsUser,
            int iOrder,
            OnEndStep iOnStepSuccess,
            OnEndStep iOnStepFailure,
            Guid RuleGuid);

        /// <summary>
        /// Registers a new basic job schedule in the database.
        /// </summary>
        /// <param name="sSchName">Schedule name.</param>
        /// <param name="bSchRecurring">A flag to determine whether the job should be run once or many times on a scheduled date.</param>
        /// <param name="dSchStartDate">Schedule start date.</param>
        /// <returns>A CJobSchedule object.</returns>
        CJobSchedule AddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate);

        /// <summary>
        /// Registers a new job schedule in the database.
        /// </summary>
        /// <param name="sSchName">Schedule name.</param>
        /// <param name="bSchRecurring">Is the job recurring.</param>
        /// <param name="dSchStartDate">Schedule start date.</param>
        /// <param name="iOccurs">Schedule recurring hours.</param>
        /// <param name="eSchType">Schedule type.</param>
        /// <returns>
        /// A <see cref="CJobSchedule" /> object.
        /// </returns>
        CJobSchedule AddJobSchedule(
            string sSchName, 
            bool bSchRecurring, 
            DateTime dSchStartDate, 
            int iOccurs,
            SchType eSchType);

        /// <summary>
        ///     Saves all the changes made to all the job properties.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if successful and <c>false</c> if an error occurs.
        /// </returns>
        bool Update();

        /// <summary>
        /// Update the job only with schedule data
        /// </summary>
        /// <returns>
        ///     <c>true</c> if successful and <c>false</c> if an error occurs.
        /// </returns>
        bool Update_OnlyScheduleData_SchedulerRunning();

        /// <summary>
        ///     Reloads all job data (excludes steps an schedules).
        /// </summary>
        void Reload();

        /// <summary>
        ///     Deletes the current job instance (only job header is deleted, not associated steps and schedules).
        /// </summary>
        bool Delete();

        /// <summary>
        ///     Deletes the current job instance and all its associated steps and schedules.
        /// </summary>
        /// <returns>true</returns>
        bool DeleteJobStepsAndSchedules();

        /// <summary>
        /// Gets the execution log.
        /// </summary>
        DataTable getExecutionLog();

        /// <summary>
        ///     Registers actual job snapshop in the execution log;
        /// </summary>
        /// <param name="ex">Exception to log.</param>
        void addToExecutionLog(Exception ex);

        /// <summary>
        /// Adds to execution log.
        /// </summary>
        void addToExecutionLog();

        /// <summary>
        ///     Gets current job steps.
        /// </summary>
        /// <returns>A DataTable object</returns>
        DataTable getJobSteps();

        /// <summary>
        ///     Gets current job schedules.
        /// </summary>
        /// <returns>A DataTable object</returns>
        DataTable getJobSchedules();

        /// <summary>
        ///     Reassigns job id to a specific job code and all its associated steps and schedules.
        /// </summary>
        /// <param name="sJobCode">Job code.</param>
        void reassignJob(string sJobCode);

        /// <summary>
        ///     Updates the next run time.
        /// </summary>
        void UpdateNextRunTime();

        /// <summary>
        /// Attaches the step.
        /// </summary>
        /// <param name="idJobStep">The id job step.</param>
        /// <param name="sName">Name of the s.</param>
        /// <param name="sDescription">The s description.</param>
        /// <param name="sCode">The s code.</param>
        /// <param name="idRunAsUser">The id run as user.</param>
        /// <param name="iOrder">The i order.</param>
        /// <param name="iOnStepSuccess">The i on step success.</param>
        /// <param name="iOnStepFailure">The i on step failure.</param>
        /// <returns>Return the job Step</returns>
        CJobStep AttachStep(
            int idJobStep,
            string sName,
            string sDescription,
            string sCode,
            int idRunAsUser,
            int iOrder,
            OnEndStep iOnStepSuccess,
            OnEndStep iOnStepFailure);

        /// <summary>
        /// Attaches the schedule.
        /// </summary>
        /// <param name="idJobSchedule">The id job schedule.</param>
        /// <param name="sSchName">Name of the s sch.</param>
        /// <param name="bSchRecurring">if set to <c>true</c> [b sch recurring].</param>
        /// <param name="dSchStartDate">The d sch start date.</param>
        /// <param name="iOccurs">The i occurs.</param>
        /// <param name="iSchType">Type of the i sch.</param>
        /// <returns>Return the Job Schedule</returns>
        CJobSchedule AttachSchedule(int idJobSchedule, string sSchName, bool bSchRecurring, DateTime dSchStartDate, int iOccurs, int iSchType);

        /// <summary>
        /// Converts to job vo.
        /// </summary>
        JobVO ConvertToJobVO();

        /// <summary>
        /// Updates the next run time of a bot job.
        /// </summary>
        /// <param name="dateNextRunTimeBot">Next runtime date.</param>
        void UpdateBotJobNextRunTime(DateTime dateNextRunTimeBot);

        /// <summary>
        /// Updates the RPA message.
        /// </summary>
        /// <param name="rpaMessage">RPA message</param>
        void UpdateRpaMessage(string rpaMessage);

        /// <summary>
        /// Gets the RPA message.
        /// </summary>
        /// <returns>RPA message string</returns>
        string GetRpaMessage();

        /// <summary>
        /// Updates the bot job details.
        /// </summary>
        /// <param name="idJob">Job id</param>
        /// <param name="jsCode">Code of the job</param>
        void UpdateBotJobData(int idJob, string jsCode);
    }
}
