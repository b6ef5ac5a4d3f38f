/*
 * Runs one start-timer schedule when it is due. If its next run time has passed, it looks up the
 * linked process and, when a process class id is present, creates a new case by running a
 * rule-engine expression. Whatever the outcome, the next run time is recomputed through
 * RuntimeCalculator and the run is written to the execution log. Configuration, logging, data
 * access and the rule engine are injected. The same schedule object is passed down, so the
 * calculator updates its NextRunTime in place.
 */
using Prirenor.Injection;
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon;
using StartTimer = PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using JmeStartTimer = PrireNor.Scheduler.JobsMetadataExecution.StartTimer;

using DEF = PrireNor.Defs;
using DAS = PrireNor.Scheduler.DA;

using BAC = PrireNor.Scheduler.AsynchExecution;


using IBAC = PrireNor.Scheduler.AsynchExecution;
using PrireNor.Rules;
using PrireNor.WFES.ProcessEngine;
using PrireNor.Cache;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Scheduler
{
    internal class TimerStartEventProcessor : ITimerStartEventProcessor
    {
        private readonly ISchedulerConfigurationService _configuration;
        private readonly ITimerStartEventLogService _logService;
        private readonly IBAC.ICommonServices _commonServices;
        private readonly DAS.IScheduleDA _scheduleDA;
        private readonly IRuleEngineService _ruleEngineService;

        /// <summary>
        /// Public setter: a calculator assigned after construction is the one Process and
        /// UpdateNextRuntime use.
        /// </summary>
        public ITimerStartEventRunTimeCalculator RuntimeCalculator { get; set; }

        public TimerStartEventProcessor(ISchedulerConfigurationService configuration, ITimerStartEventLogService logService, ITimerStartEventRunTimeCalculator runtimeCalculator, IBAC.ICommonServices commonServices, DAS.IScheduleDA scheduleDA, IRuleEngineService ruleEngineService)
        {
            _configuration = configuration;
            _logService = logService;
            RuntimeCalculator = runtimeCalculator;
            _commonServices = commonServices;
            _scheduleDA = scheduleDA;
            _ruleEngineService = ruleEngineService;
        }

        public void Process(Schedule sched)
        {
            // Schedules not yet due are left untouched: no log entry and no run time update.
            if(_commonServices.IsPastDate(sched.ScheduleData.NextRunTime))
            {
                var message = string.Format("Schedule StartTimer Id: {0}", sched.GuidStartTimer);
                LogProcessStatus(message);

                try
                {
                    RunSchedule(sched);
                    RuntimeCalculator.UpdateNextRunTime(sched);
                    _logService.AddToExecutionLog(sched);
                    var messageSuccess = string.Format("Schedule successfully executed: StartTimer Id: {0}", sched.GuidStartTimer);
                    LogProcessStatus(messageSuccess);
                }
                catch (Exception ex)
                {
                    // Recomputing the next run time on failure too moves the schedule forward, so
                    // it is not run again on the next call; the failure overload also throws for a
                    // deleted schedule, and that throw leaves Process.
                    RuntimeCalculator.UpdateNextRunTime(sched);
                    _logService.AddToExecutionLog(sched, ex);
                    Prirenor.Diagnostics.Collector.DiagnosticEvent.DiagnoseException(ex);
                    CHelperTrace.LogSchedulerError(ex.Message);
                }
            }            
        }

        public void UpdateNextRuntime(Schedule sched)
        {
            RuntimeCalculator.UpdateNextRunTime(sched);
        }

        private void LogProcessStatus(string message) 
        {
            // The configurable log is optional, while the trace line below is always written.
            if (_configuration.CurrentConfiguration.DoLogging)
            {
                _commonServices.Log(message);
            }
            CHelperTrace.LogSchedulerInfo(message);
        }

        private void RunSchedule(Schedule sched) 
        {
            var processInfo = GetProcessInfo(sched);
            // A missing or null idWFClass converts to 0, and 0 or a negative id skips case
            // creation while Process still records the run as a success.
            if(UtilCommons.NullToInt(processInfo["idWFClass"], 0) > 0)
            {
                CreateCase(processInfo, sched);
            }
        }

        private IDictionary<string, object> GetProcessInfo(Schedule sched)
        {
            return _scheduleDA.GetProcessInfo(sched);
        }

        int GetProcessId(Schedule sched)
        {            
            PrireNor.Scheduler.DA.ScheduleDA da = new PrireNor.Scheduler.DA.ScheduleDA();
            return da.GetProcessId(sched);           
        }

        void CreateCase(IDictionary<string,object> processInfo, Schedule sched)        
        {
            try
            {
                //Obtain current IdTask
                int iIdTask = ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessEngineManager>.Service.GetIdTask(sched.GuidTask);
                
                CCacheManager.RegisterOperationCache();
                // The task id sits in the per-operation cache under STARTTIMER only for the
                // duration of the rule-engine call and is removed right after it.
                CCacheManager.OperationCache.Add("STARTTIMER", "STARTTIMER", iIdTask);
                
                //Create Case
                var createdCase = UtilCommons.NullToInt(_ruleEngineService.processCode(string.Format("CHelper.NewCaseByUserCprocess(1, {0}, true)", processInfo["idWFClass"])), 0);

                CCacheManager.OperationCache.Remove("STARTTIMER", "STARTTIMER");
                _logService.AddToExecutionLog(sched, string.Format("New case instance created via Start Timer Event. Case number {0}.Process {1}", createdCase, processInfo["ProcessName"]));

            }
            catch (Exception ex)
            {
                // Case creation errors are logged and rethrown, so Process records the
                // run as failed.
                _logService.AddToExecutionLog(sched, "Failed new case instance via Start Timer Event, due to the following errors: \r\n" + ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace);            
                throw;
            }
            finally
            {
                // Runs on success and failure, so the operation cache is released either way.
                CCacheManager.UnregisterOperationCache();
            }
        }
    }
}
