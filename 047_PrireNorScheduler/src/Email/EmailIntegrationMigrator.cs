/*
	Migrator that generates jobs for pending email integration operations.
*/

using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Integration;
using Prirenor.DA;
using static Prirenor.DataServices.DataContext;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Scheduler.Migrators;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.Integration.Messaging;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.Email
{
    /// <summary>
    /// The injection container is asked for a transient lifetime, so each resolution builds a new
    /// migrator with its own injected services.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class EmailIntegrationMigrator : SchedulerMigratorBase
    {
        #region Fields

        /// <summary>
        /// This is the second scheduler-execution argument. It is kept apart from the one handed to
        /// the base class and is used here only to enqueue the email jobs.
        /// </summary>
        private readonly ISchedulerExecution _schedulerProgrammer;
        private readonly IEventLogService _eventLogService;
        private readonly IEmailIntegrationProcessorFacade _emailIntegrationService;

        #endregion

        #region Constructors
        /// <summary>
        /// Two arguments share the ISchedulerExecution type. The first, schedulerExecution, goes to
        /// the base class, and the second, programmer, is stored for enqueuing.
        /// </summary>
        public EmailIntegrationMigrator(ISchedulerExecution schedulerExecution, ISchedulerExecution programmer, IDataServiceFactory dataServiceFactory, IEventLogService eventLogService, IEmailIntegrationProcessorFacade emailIntegrationProcessorFacade) 
            :
            base(schedulerExecution, dataServiceFactory)
        {
            _schedulerProgrammer = programmer;
            _eventLogService = eventLogService;
            _emailIntegrationService = emailIntegrationProcessorFacade;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The estimate is the number of not-processed mails plus one, so 4 pending mails give 5.
        /// The database is queried on every call, so the count can differ from the list a later
        /// MigrateTasks loads.
        /// </summary>
        public override int EstimateAmountOfSubTasksForMigration()
        {
            return LoadMailsFromDB().Count + 1;
        }

        /// <summary>
        /// The parameterless rollback has nothing to undo and does nothing.
        /// </summary>
        public override void LocalRollback()
        {
        }

        /// <summary>
        /// This rollback changes no data. It sends one "Retrieving jobs" progress update, which
        /// matches the single sub-task that EstimateAmountOfSubTasksForRollback returns.
        /// </summary>
        public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
            var update = new MigrationProgressUpdate
            {
                CurrentTask = "Email Integration",
                CurrentTaskDetails = "Retrieving jobs",
                ErrorEncountered = false
            };
            updateFunction(update);
        }

        public override int EstimateAmountOfSubTasksForRollback()
        {
            return 1;
        }
        /// <summary>
        /// Enqueues one ProcessEmail job for each not-processed mail. Unlike the overload that
        /// takes a callback, it does not call EmailIntegration.UpdateStatus and reports no
        /// progress.
        /// </summary>
        public override void MigrateTasks()
        {
            try
            {
                var lstBizEmail = LoadMailsFromDB();

                foreach (var emaildata in lstBizEmail)
                {
                    // The job gets only the mail id, wrapped in a new EmailData. The processor has
                    // to reload whatever else it needs.
                    _schedulerProgrammer.EnqueueJob<IEmailProcessorService>(processor => processor.ProcessEmail(new EmailData
                    {
                        IdEmail = emaildata.Id
                    }));
                }
            }
            catch (Exception e)
            {
                // An exception ends the loop, and jobs already enqueued stay queued. The error is
                // written to the event log and an error trace is registered with the stack trace,
                // and it is not rethrown, so the caller cannot tell failure from success.
                _eventLogService.WriteErrorInEventLog("Email Processor Exception General Details: " + e.Message + e.StackTrace + (e.InnerException == null ? string.Empty : e.InnerException.Message + e.InnerException.StackTrace));
                _emailIntegrationService.RegisterEmailIntegrationTrace(TraceSeverity.Error, "Error: " + e.StackTrace);
            }

        }

        /// <summary>
        /// Reports "Retrieving jobs", loads the pending mails, then for each mail enqueues its job,
        /// calls UpdateStatus with 2 and counts it for progress.
        /// </summary>
        public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {
            try
            {
                var update = new MigrationProgressUpdate
                {
                    CurrentTask = "Email Integration",
                    CurrentTaskDetails = "Retrieving jobs",
                    ErrorEncountered = false
                };
                updateFunction(update);
                int migratedEmails = 0;
                var lstBizEmail = LoadMailsFromDB();

                foreach (var emailData in lstBizEmail)
                {
                    #region EnqueueJob

                    _schedulerProgrammer.EnqueueJob<IEmailProcessorService>(processor => processor.ProcessEmail(new EmailData
                    {
                        IdEmail = emailData.Id
                    }));

                    #endregion

                    #region Update Migration status

                    // The status update runs only after the enqueue returns. If UpdateStatus
                    // throws, that mail's job is already queued, and the catch below stops the
                    // rest of the loop.
                    EmailIntegration.UpdateStatus(emailData.Id, 2);
                    migratedEmails++;
                    // Progress is reported on every fifth mail. With 12 mails, updates go out at 5
                    // and 10, and the last 2 send no update of their own.
                    if (migratedEmails % 5== 0)
                    {
                        update = new MigrationProgressUpdate
                        {
                            CurrentTask = "Email Integration migration",
                            CurrentTaskDetails = $"Migrated {migratedEmails} email jobs",
                            ErrorEncountered = false
                        };
                        updateFunction(update);
                    }
                    #endregion
                }
            }
            catch (Exception e)
            {
                _eventLogService.WriteErrorInEventLog("Email Processor Exception General Details: " + e.Message + e.StackTrace + (e.InnerException == null ? string.Empty : e.InnerException.Message + e.InnerException.StackTrace));
                // This overload traces the exception message, while the parameterless overload
                // traces the stack trace.
                _emailIntegrationService.RegisterEmailIntegrationTrace(TraceSeverity.Error, "Error: " + e.Message);

                // Send errors
                var update = new MigrationProgressUpdate
                {
                    CurrentTask = "Email Integration migration",
                    ErrorMessage = "Email jobs migration incomplete\t" + e.StackTrace,
                    ErrorEncountered = true
                };

                // The callback is told about the failure with ErrorEncountered set and the stack
                // trace in ErrorMessage. If the failure came from updateFunction itself, this call
                // runs it again.
                updateFunction(update);
            }
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Each call goes to the database and returns a fresh list, which
        /// EstimateAmountOfSubTasksForMigration and both MigrateTasks overloads use.
        /// </summary>
        private static List<EMailIntegrationData> LoadMailsFromDB()
        {
            return EmailIntegration.GetNotProcessedMails();
        }
        #endregion
    }
}
