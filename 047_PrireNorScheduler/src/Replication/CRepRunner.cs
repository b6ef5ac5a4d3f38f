/*
 * Runs the scheduler 1.0 replication pass. When replication is enabled in the current
 * configuration, it first corrects the next run times of the replications the manager flags. It
 * then loads the replications due now and passes them, with fresh log services and an old-style
 * helper, to a ReplicationProcessor built from the same configuration. Any exception goes to
 * diagnostics and the event log instead of propagating, and a log transaction still open is
 * committed on every exit.
 */
using System;
using System.Collections.Generic;
using Prirenor.Diagnostics.Collector;
using PrireNor.Log;
using PrireNor.Defs;
using PrireNor.EntityManager;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Scheduler.JobsMetadataExecution.Replication;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Replication
{
    [Obsolete("Scheduler 1.0 Implementation")]
    public class CRepRunner : BaseSchedulableJobRunner
    {
        private readonly ReplicationProcessor _processor;

        public CRepRunner(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
            _processor = new ReplicationProcessor(configuration);
        }

        public override void RunCurrentJobs()
        {
            RunCurrentReplications();
        }

        #region Replication Processes

        /// <summary>
        /// Runs the active replications
        /// </summary>
        public void RunCurrentReplications()
        {
            // IsEnabled reads the same flag, so a direct call does nothing while replication is
            // off.
            if (!_configuration.CurrentConfiguration.EnableReplication)
            {
                return;
            }

            try
            {
                CEMReplication replication = new CEMReplication(new ReplicationLogServices());
                // The order matters: corrected run times are written before GetRepsForRunning asks
                // the manager for the due list.
                CheckRunTimes();

                var repsToRun = GetRepsForRunning();

                _processor.ProcessReplications(replication, repsToRun, new ReplicationLogServices(), new ReplicationHelperOld());
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                RegisterEventLog(ex);
            }
            finally
            {
                // Runs on success and on failure, so this method never leaves open a log
                // transaction that was opened during processing.
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }
            }
        }

        /// <summary>
        /// Gets the replications to be run now.
        /// </summary>
        /// <returns>Returns a List of IReplication</returns>
        private List<IReplication> GetRepsForRunning()
        {
            // Copies the manager's result into a new list so that the processor receives a
            // List<IReplication>.
            return new List<IReplication>(ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationManager>.Service.GetReplicationsForRunning());
        }

        /// <summary>
        /// Make an update in the next runtime to the replications with a wrong next runtime.
        /// </summary>
        private void CheckRunTimes()
        {
            var reps = ServiceLocator.GlobalLazyComponentForLegacyCode<IReplicationManager>.Service.GetReplicationsToUpdateNextRunTime();
            // The foreach casts each item to CReplication. An item of another type throws
            // InvalidCastException, which RunCurrentReplications catches.
            foreach (CReplication rep in reps)
            {
                rep.UpdateNextRunTime();
            }
        }
        #endregion

        internal static void RegisterEventLog(Exception ex)
        {
            // Turns the exception into text and writes it as an error under the scheduler
            // service's name.
            string msgError = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), msgError);
        }

        /// <inheritdoc />
        public override bool MustHaveExclusiveAccess
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc />
        public override bool IsEnabled
        {
            get
            {
                // The configuration is read on every get, so a change to the flag is seen without
                // recreating the runner.
                return _configuration.CurrentConfiguration.EnableReplication;
            }
        }

        /// <inheritdoc />
        public override bool DoMonitor
        {
            get
            {
                return true;
            }
        }
    }
}
