/*
 * Declares the scheduler job contract. It adds editing, storage and log operations to the shared
 * job interface and requires disposal. Callers build a job by adding or attaching steps and
 * schedules, then call Update, Reload, Delete or DeleteJobStepsAndSchedules. Execution history is
 * read as a DataTable and written from an optional exception. ConvertToJobVO turns the job into
 * the value object that other scheduler contracts take.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;

namespace PrireNor.Scheduler
{
    public interface CJob : IJob, IDisposable
    {
        int DplyJob { get; set; }

        DateTime? ModifiedDate { get; set; }

        void SetEnabled(bool enabled);

        void SetNextRunTime(DateTime nextRunTime);

        void SetSteps(IReadOnlyDictionary<string, IJobStep> steps);

        void SetSchedules(IReadOnlyDictionary<string, IJobSchedule> schedules);

        /// <summary>
        /// The three overloads differ in which fields they accept; only the longest takes a Guid,
        /// passed as RuleGuid.
        /// </summary>
        CJobStep AddJobStep(string sName, string sCode, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure);
        CJobStep AddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure);
        CJobStep AddJobStep(string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure, Guid RuleGuid);
        CJobSchedule AddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate);
        CJobSchedule AddJobSchedule(string sSchName, bool bSchRecurring, DateTime dSchStartDate, int iOccurs, SchType eSchType);
        bool Update();
        void Reload();
        bool Delete();
        bool DeleteJobStepsAndSchedules();
        DataTable getExecutionLog();
        void addToExecutionLog(Exception ex);
        void addToExecutionLog();
        DataTable getJobSteps();
        DataTable getJobSchedules();
        void reassignJob(string sJobCode);
        void UpdateNextRunTime();
        void UpdateBotJobNextRunTime(DateTime dateNextRunTimeBot);
        void UpdateBotJobData(int idJob, string jsCode);
        /// <summary>
        /// Unlike the Add methods, the Attach methods take an existing identifier as their first
        /// argument. AttachSchedule takes the schedule type as an int rather than SchType.
        /// </summary>
        CJobStep AttachStep(int idJobStep, string sName, string sDescription, string sCode, int idRunAsUser, int iOrder, OnEndStep iOnStepSuccess, OnEndStep iOnStepFailure);
        CJobSchedule AttachSchedule(int idJobSchedule, string sSchName, bool bSchRecurring, DateTime dSchStartDate, int iOccurs, int iSchType);
        JobVO ConvertToJobVO();
    }
}
