/*
 * Runs a list of replications one by one and records each result. An IReplicationHelper decides
 * whether each replication may run now and updates its next run time. ReplicationHelperOld runs a
 * replication only when its NextRunTime has passed, and NullReplicationHelper runs every one
 * without recording anything. Failures are handled per replication, so one failed replication does
 * not stop the rest of the list.
 */
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.EntityManager;
using Prirenor.Injection;
using PrireNor.Scheduler.AsynchExecution;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Diagnostics.Collector;
using Prirenor.Metadata.Scheduler;
using Prirenor.Trace;

namespace PrireNor.Scheduler.Replication
{
    using Job = Prirenor.Metadata.Scheduler.Replication.Job;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    internal class ReplicationProcessor
    {        
        private readonly ISchedulerConfigurationService _configuration;
        public ReplicationProcessor(ISchedulerConfigurationService configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The tracer is fetched from TraceManager again on each access.
        /// </summary>
        private Tracer ReplicationTracer
        {
            get { return TraceManager.GetTrace(PrireNorTraces.Replication); }
        }

        private static readonly CommonServices _commonServices = new CommonServices();

        public void ProcessReplications( CEMReplication oEMReplication, List<IReplication> repsForRunning, IReplicationLogServices logService, IReplicationHelper helper)
        {
            // i counts every item in the list, including those CanExecute skipped, and is used
            // only in log text. For example, the third item is logged as count 2.
            int i = 0;

            // Trace valid replications to run
            String sText = String.Concat("Schema Replication count: ", repsForRunning.Count);
            // With an empty list, neither the count nor the START/END traces are written, and the
            // loop body never runs.
            var hasValidReplications = repsForRunning.Count > 0;

            if (_configuration.CurrentConfiguration.DoLogging && hasValidReplications) { _commonServices.Log(sText); }
            if(hasValidReplications)
            {
                CHelperTrace.LogSchedulerInfo(sText);
                ReplicationTracer.TraceInformation("START REPLICATION");
            }

            // Run Replication Actions
            foreach (IReplication oReplication in repsForRunning)
            {
                if(helper.CanExecute(oReplication))
                {
                    // The id is read before the try so that the catch block can use it in the
                    // failure log.
                    var replicationName = oReplication.Job.Id.Value;
                    var sLogReplicationID = String.Concat("Schema Replication Id: ", replicationName,
                                                          " - Replication Processed Count: ", i);
                    LogProcessState(sLogReplicationID);

                    try
                    {
                        // Start is matched by Finish in the finally block, which runs whether or
                        // not the replication fails.
                        PrirenorDiagnostics.Start();
                        // Job is cast directly, so a job of another type throws
                        // InvalidCastException here. Because this is inside the try, the catch
                        // below handles it.
                        using (((DiagnosticEvent)(BATime)"Replication")["Id", oReplication.Job.Id]["DisplayName", ((Job) oReplication.Job).DisplayName]["Type", oReplication.Job.Type])
                        {
                            // Executes the metabase replication
                            oEMReplication.RunReplication(oReplication);
                            // Updates the next replication time
                            helper.UpdateNextRunTime(oReplication);
                            // Logs mapping
                            logService.AddToExecutionLog(replicationName);
                            // The next run time is updated and the log entry written only after
                            // RunReplication returns.
                            LogProcessState("Replication successful: " + oReplication.Job.CatalogName);
                        }
                    }
                    catch (Exception e)
                    {
                        // Updates the next replication time
                        try { helper.UpdateNextRunTime(oReplication); } catch (Exception ex) { CHelperTrace.LogSchedulerError(ex.Message); }
                        // Insert execution log
                        try { logService.AddToExecutionLog(replicationName, e); } catch (Exception ex) { CHelperTrace.LogSchedulerError(ex.Message); }
                        // The next-run update and the failure log entry have each been attempted
                        // in their own try, so an error in either is only logged. The original
                        // error then goes to the scheduler log, the diagnostics and the event log,
                        // and the loop moves on to the next replication.
                        CHelperTrace.LogSchedulerError(e.Message);

                        // Put the exception on the Diagnostics
                        DiagnosticEvent.DiagnoseException(e);

                        // Report to Diag Collector
                        PrirenorDiagnostics.ReportException(e);

                        //Logs error on windows log service 
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), "Replication Failed. " + e.Message);
                    }
                    finally
                    {
                        PrirenorDiagnostics.Finish();
                    }
                }
                // The counter is increased outside the CanExecute check, so skipped items are
                // counted too.
                i++;
            }
            if(hasValidReplications)
            {
                ReplicationTracer.TraceInformation("END REPLICATION");
            }
        }

        /// <summary>
        /// The message always goes to CHelperTrace and goes to CommonServices only when DoLogging
        /// is on.
        /// </summary>
        private void LogProcessState(String sLogReplicationID)
        {
            if (_configuration.CurrentConfiguration.DoLogging) { _commonServices.Log(sLogReplicationID); }
            CHelperTrace.LogSchedulerInfo(sLogReplicationID);
        }
    }

    interface IReplicationHelper
    {
        bool CanExecute(IReplication oRep);
        void UpdateNextRunTime(IReplication oRep, bool updateMetadata = true);
    }

    class ReplicationHelperOld : IReplicationHelper
    {
        /// <summary>
        /// The as cast gives null for anything that is not a CReplication, and the call then throws
        /// a NullReferenceException.
        /// </summary>
        public void UpdateNextRunTime(IReplication oRep, bool updateMetadata = true)
        {
            (oRep as CReplication).UpdateNextRunTime(updateMetadata);
        }

        bool IReplicationHelper.CanExecute(IReplication oRep)
        {
            // A replication is due once IsPastDate reports that its NextRunTime has already
            // passed.
            return _commonServices.IsPastDate(oRep.NextRunTime);
        }

        private static readonly CommonServices _commonServices = new CommonServices();
    }

    /// <summary>
    /// This helper lets every replication run and leaves the next run time unchanged.
    /// </summary>
    class NullReplicationHelper : IReplicationHelper
    {
        bool IReplicationHelper.CanExecute(IReplication oRep)
        {
            return true;
        }

        public void UpdateNextRunTime(IReplication oRep, bool updateMetadata = true)
        {

        }
    }
}
