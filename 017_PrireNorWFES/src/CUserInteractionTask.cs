/*
 * Drives the life cycle of a work item on a task that waits for a person. doTask routes each
 * event: on enter the assignees are set, the event's rules run, alarms and a notification are sent
 * when enabled and, when the task has a timer transition, a scheduler job is created to fire it
 * later. On exit the alarms are removed, that timer job is deleted, the activator is logged,
 * cancellations are checked and the rollback point is updated, while a save may disable rollback.
 * The timer job is found again only by its name, so registerTimerEvent and unregisterTimerEvent
 * must build the same name from the work item id.
 */
using System;
using System.Data;
using System.Xml.Xsl;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using Prirenor.Archiving;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.WFES.Util;
using Prirenor.MD.BusinessEntities;
using PrireNor.EntityManager.ClassGenerator;
using Prirenor.UtilCommon;
using Polly;
using Prirenor.MD.BusinessEntities;
using PrireNor.EntityManager.ClassGenerator;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    using System.Configuration;
    using System.Linq.Expressions;
    using Prirenor.DA;
    using PrireNor.Web.Interfaces;
    using PrireNor.Web.Interfaces.WorkflowEngine;
    using Prirenor.Diagnostics;
    using Prirenor.Diagnostics.Collector;
    using Prirenor.Interfaces.Jobs;
    using Prirenor.Settings;
    using Hangfire;
    using Scheduler;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using System.Runtime.Caching.Configuration;

    public class CUserInteractionTask : CTask
    {
        /// <summary>
        /// Marks this task as a rollback point; updateRollbackpoint acts only when this is true and
        /// the EnableRollback setting is "1".
        /// </summary>
        protected bool bIsRollbackPoint;
        protected bool scopeEnabled;

        #region Attributes

        public virtual bool IsRollbackPoint
        {
            get { return this.bIsRollbackPoint; }
            set { this.bIsRollbackPoint = value; }
        }

        public virtual bool ScopeEnabled
        {
            get { return this.scopeEnabled; }
            set { this.scopeEnabled = value; }
        }

        #endregion Attributes

        /// <summary>
        /// Reads the scheduler execution type from configuration on every access, with no caching.
        /// A blank or missing value means OldVersion; any other value must parse as an integer, or
        /// Convert.ToInt32 throws, and the number is then cast straight to the enum.
        /// </summary>
        private static ESchedulerType ScheduleVersion
        {
            get
            {
                var schedulerType = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.SchedulerExecutionServiceType);

                return string.IsNullOrWhiteSpace(schedulerType) ? ESchedulerType.OldVersion : (ESchedulerType) Convert.ToInt32(schedulerType);
            }
        }

        #region Constructors

        public CUserInteractionTask()
        {
        }

        #endregion Constructors

        /// <summary>
        /// Dispatches one task event for the work item; a null work item makes the call do nothing.
        /// OnEnter clears lExecDefault because onEnter runs processEvent itself, and the rules
        /// would otherwise run twice. Every other event, including OnTerminate, UserCanceling,
        /// UserAssigned and any value not listed, reaches processEvent after its handler.
        /// </summary>
        public override void doTask(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            if (workItem != null)
            {
                var lExecDefault = true;

                switch (tskEvtType)
                {
                    case ETaskEventType.OnEnter:
                        onEnter(tskEvtType, workItem);
                        lExecDefault = false;
                        break;
                    case ETaskEventType.OnExit:
                        onExit(tskEvtType, workItem);
                        break;
                    case ETaskEventType.OnSave:
                        onSave(tskEvtType, workItem);
                        break;
                    case ETaskEventType.OnTerminate:
                        break;
                    case ETaskEventType.UserCanceling:
                        break;
                    case ETaskEventType.UserAssigned:
                        break;
                }

                // Execute the basic actions
                if (lExecDefault)
                {
                    processEvent(tskEvtType, workItem);
                }
            }
        }

        /// <summary>
        /// Assignees are set before processEvent so that the pre-rules see them; alarms, the
        /// notification and timer registration follow the rules, in that order.
        /// </summary>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            workItem.setAssignees(false);

            //Execute Pre-Rules
            processEvent(tskEvtType, workItem);

            //Registramos las alarmas para este task		
            if (bSendAlarms)
            {
                workItem.registerAlarms();
            }

            // Send mail message.
            if (bSendNotification)
            {
                workItem.sendNotification();
            }

            //Si el workitem tiene una transición con evento timer, creamos un job para continuar el caso cuando se venza el timer.
            //En general, cuando el workitem actual se complete los demás se cancelan, por lo que el job creado también se borra
            var timerTransitions = workItem.Task.getTransitionEvent(ETransitionType.TimerEvent);

            // Only the first timer transition is scheduled; any further ones are ignored.
            if (timerTransitions.Count > 0)
            {    //Solo hay una transición posible
                registerTimerEvent(workItem, timerTransitions[0]);
            }
        }

        /// <summary>
        /// Teardown mirrors onEnter: alarms and the timer job are removed first, then the activator
        /// is logged, cancellations are checked and, last, the rollback point is moved to this work
        /// item.
        /// </summary>
        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            //	Unregister alarms associated with run and not run tasks
            if (bSendAlarms)
            {
                workItem.unregisterAlarms();
            }

            //si tenemos una transición con evento Timer
            var timerTransitions = workItem.Task.getTransitionEvent(ETransitionType.TimerEvent);
            // The timer job is deleted only when the task still declares a timer transition, the
            // same condition under which onEnter created it.
            if (timerTransitions.Count > 0)
            {    //Solo hay una transición posible
                unregisterTimerEvent(workItem);
            }

            // Save the activator in WorkItems_Log
            workItem.AddActivatorToLog();

            checkForCancellations(workItem);
            updateRollbackpoint(workItem, ETaskEventType.OnExit);
        }

        public override void onSave(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            updateRollbackpoint(workItem, ETaskEventType.OnSave);
        }

        /// <summary>
        /// Computes when the timer should fire and creates a scheduler job that resumes the case
        /// through the given transition. The duration comes from the work item when positive, else
        /// from the task: with workItem.TimerEventDuration 0 and a task value of 3600 seconds, 3600
        /// is used. SolutionDate adds that time to the assignee's current local time using the
        /// organization calendar and user preferences, and the result is converted back to server
        /// time.
        /// </summary>
        private void registerTimerEvent(CWorkItem workItem, CTransition timerTransition)
        {
            int timerSeconds = 0;

            var organization = workItem.Process.Organization;
            var timeZoneJob = CJobTimeZoneUtility.GetTimeZoneJob(workItem.Assignees, organization);
            var preferences = CJobTimeZoneUtility.GetUserPreference(workItem.Assignees);
            DateTime currentTimeUser = CJobTimeZoneUtility.GetCurrentTimeUser(timeZoneJob);
            DateTime currentTimeServer = CJobTimeZoneUtility.GetCurrentTimeServer();

            PrireNor.Organization.Calendars.CalendarFacade calendarFacade = new PrireNor.Organization.Calendars.CalendarFacade();
            PrireNor.Scheduler.CJobManager jobManager = new PrireNor.Scheduler.CJobManager();

            if (workItem.TimerEventDuration > 0)
            {
                timerSeconds = workItem.TimerEventDuration;
            }
            else
            {
                timerSeconds = workItem.Task.TimerEventDuration;
            }
            DateTime dtRunDate = calendarFacade.SolutionDate(currentTimeUser, timerSeconds, organization, preferences);
            dtRunDate = CJobTimeZoneUtility.GetCurrentTimeServer(dtRunDate, timeZoneJob);

            // With process 10, work item 55 and transition 7, the step query is
            // "doWorkItemById(10, 55, [7]);". The job name built next must match the one
            // unregisterTimerEvent searches for.
            var query = String.Format("doWorkItemById({0}, {1}, [{2}]);", workItem.Process.Id, workItem.Id, timerTransition.Id);
            JobParameters jobParameters = new JobParameters("Timer Event WI " + workItem.Id,
                                                            "Timer Event WorkItem " + workItem.Id,
                                                            Prirenor.Interfaces.Jobs.JobType.Wait,
                                                            currentTimeServer, true, LanguageExt.Option<int>.None,
                                                            workItem.Process.Id, workItem.Id, dtRunDate);
            var stepName = "Timer Event WI " + workItem.Id;
            // In Dual mode the job's execution is queued as a delayed action that captures jobInfo
            // and dtRunDate; other modes instead store the job's schedule data on the running
            // scheduler.
            if (ScheduleVersion == ESchedulerType.Dual)
            {
                var job = jobManager.CreateJob(jobParameters);
                job.AddJobStep(stepName,
                               query,
                               1,
                               Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.GoToNextStep,
                               Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.QuitWithFailure);

                var jobInfo = job.ConvertToJobVO();
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(() => ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Scheduler.IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobInfo, Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Trigger, dtRunDate));
            }
            else
            {
                var job = jobManager.CreateJob(jobParameters);

                job.AddJobStep(stepName,
                               query,
                               1,
                               Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.GoToNextStep,
                               Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.QuitWithFailure);

                job.Update_OnlyScheduleData_SchedulerRunning();
            }
            jobManager.Dispose();
        }

        /// <summary>
        /// Deletes the timer job by its name, "Timer Event WI " plus the work item id; if no such
        /// job exists, nothing is deleted.
        /// </summary>
        private void unregisterTimerEvent(CWorkItem workItem)
        {
            PrireNor.Scheduler.CJobManager jobManager = new PrireNor.Scheduler.CJobManager();

            Prirenor.UtilCommon.Scheduler.Interfaces.CJob job = jobManager.GetJobByName("Timer Event WI " + workItem.Id);
            if (job != null)
                job.Delete();

            jobManager.Dispose();
        }

        /// <summary>
        /// Applies only when the EnableRollback setting is exactly "1" and this task is a rollback
        /// point. A save disables rollback for the process, while any other event, here OnExit,
        /// records this work item id as the process rollback point.
        /// </summary>
        protected void updateRollbackpoint(CWorkItem workItem, ETaskEventType evt)
        {
            if (Prirenor.Settings.CSettingsFactory.Settings["EnableRollback"] != null &&
                Prirenor.Settings.CSettingsFactory.Settings["EnableRollback"] == "1" &&
                this.IsRollbackPoint)
            {
                if (evt == ETaskEventType.OnSave)
                    workItem.Process.disableRollback();
                else
                    workItem.Process.updateRollbackPoint(workItem.Id);
            }
        }
    }
}
