/*
 * Runs RPA bot jobs for workflow cases: it starts a bot, checks its result or deploys a callback
 * bot, and on success advances the work item through the rule engine. Each step's Code is a JSON
 * string-to-string dictionary, and its keys ("startJob", "callback", "finished", "retries",
 * "initialRetries", "waitTime", "queueItemId", "transitionGuid", "rpaProvider") choose the branch
 * in CheckRPA. The changed dictionary is written back as job data, so the next run sees the new
 * state. A started bot gets a separate monitoring job, and "finished" moves the job's next run
 * time to DateTime.MaxValue. When the scheduler type setting is "2", jobs are also handed to the
 * background job execution wrapper.
 */
using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Newtonsoft.Json;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.PAL;
using Prirenor.Injection;
using PrireNor.Rules;
using System.Data;
using Prirenor.MD;
using Prirenor.DA;
using PrireNor.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Log;
using Prirenor.Scheduler.Framework;
using PrireNor.Web.Interfaces.Rpa;
using PrireNor.Web.Interfaces.Rpa.Model;
using Prirenor.MD.BusinessLogic;
using System.Configuration;
using PrireNor.Globalization;
using PrireNor.Authentication;
using System.Text;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Interop.Rpa;
using PrireNor.Interop.Rpa.Logger;
using Prirenor.Metadata.Configuration;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.WorkflowEngine;
using LanguageExt;
using static Prirenor.UtilCommon.Scheduler.Interfaces.CJob;
using static LanguageExt.Prelude;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Bots
{
    public static class CBotJob
    {
        /// <summary>
        /// Returns CheckRPA's result; false disables the job and moves its next run to
        /// DateTime.MaxValue so it is not picked again. The job is disposed on every path, so the
        /// caller must not use oJob afterwards.
        /// </summary>
        public static bool ExecuteJobBot(CJob oJob, CJobStep oStep, bool isRetry = false)
        {
            IRpaLog logManager = InitializeLog();

            Dictionary<string, string> stepCode = JsonConvert.DeserializeObject<Dictionary<string, string>>(oStep.Code);

            // A manual retry with an exhausted counter (for example "0") is raised to "1", so job
            // data written during this run carries a positive count. A non-numeric "retries" value
            // makes Convert.ToInt32 throw.
            if (isRetry && stepCode.ContainsKey("retries") && Convert.ToInt32(stepCode["retries"]) <= 0)
            {
                stepCode["retries"] = "1";
            }

            // jobSch2 is null here, so a failing work-item rule disables only oJob and no job row
            // by id.
            bool reject = CheckRPA(stepCode, oStep.idRule, oJob, oJob.idWorkitem.ToString(), oJob.ProcessId, null, isRetry);

            if (!reject)
            {
                oJob.SetEnabled(false);
                oJob.Update();
                oJob.UpdateBotJobNextRunTime(DateTime.MaxValue);
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating BotJob next runtime to: {DateTime.MaxValue.ToString()} Job Enabled: {oJob.Enabled.ToString()}");
            }

            oJob.Dispose();

            return reject;
        }

        /// <summary>
        /// Overload for jobs described by JobVO. It passes rule id 0, so RunRule falls back to the
        /// generated doWorkItemById code. A false check disables the row by id through DisableJob
        /// instead of through CJob.
        /// </summary>
        public static Either<bool, Exception> ExecuteJobBot(JobVO jobInfo, StepVO step, CJob oJob, bool isRetry = false)
        {
            Either<bool, Exception> result = true;

            result = CheckRPA(JsonConvert.DeserializeObject<Dictionary<string, string>>(step.Code), 0, oJob, oJob.idWorkitem.ToString(), oJob.ProcessId, jobInfo, isRetry);

            if (result == false || result.IsLeft == false)
            {
                DisableJob(jobInfo.IdJob);
            }

            oJob.Dispose();

            return result;
        }

        /// <summary>
        /// Returns false when the caller should disable the job. It returns true when a bot was
        /// started, a callback bot was deployed, a pending bot was rescheduled, an error transition
        /// was taken, or the work item ran after success.
        /// </summary>
        private static bool CheckRPA(Dictionary<string, string> stepCode, int idRule, CJob oJob, string idWorkItem, int idCase, JobVO jobSch2, bool isRetry)
        {
            IRpaLog logManager = InitializeLog();
            // The case scope supplies the base entity guid that every facade call below receives.
            var scope = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.getCaseScope(idCase);
            Guid? appEntityGuid = new Guid?(scope.getBaseEntity(true).getGuidEnt());
            ResponseRpaCheck result = new ResponseRpaCheck();

            // Once "finished" is stored, all bot calls are skipped and the run counts as
            // Successful, so a rerun only repeats the work-item rule.
            if (!stepCode.ContainsKey("finished"))
            {
                if (stepCode.ContainsKey("startJob"))
                {
                    logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Executing bot...");
                    // The start branch returns directly, and none of the status handling below
                    // applies to it.
                    return ExecuteBot(scope, appEntityGuid, oJob, stepCode, idRule);
                }
                else if (stepCode.ContainsKey("callback"))
                {
                    result = ExecuteAutomationCallbackJob(oJob, oJob.Id, stepCode, scope, idWorkItem, idCase, appEntityGuid);
                    // The callback helper reports deploy outcomes as "true" or "false", which are
                    // parsed and returned here; Successful and Error fall through to the shared
                    // handling.
                    if (result.Status != "Successful" && result.Status != "Error")
                    {
                        logManager.WriteInfo($"[JOB ID] -> {oJob.Id}checkResult status: {result.Status}");
                        return bool.Parse(result.Status);
                    }
                }
                else
                {
                    logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Starting check rpabot...");
                    // Polling branch for a bot already launched. Any status other than Successful
                    // or Error is treated as still pending.
                    result = ServiceLocator.GlobalLazyComponentForLegacyCode<IRpaFacade>.Service.CheckAndMappingResultsRpaBot(stepCode, scope, appEntityGuid);
                    logManager.WriteInfo($"[JOB ID] -> {oJob.Id} checkResult status: {result.Status}");
                    WriteSpecificMessageTypeInLog(logManager, result, oJob);
                }
            }
            else
            {
                result.Status = Enum.GetName(typeof(ResponseStatus), ResponseStatus.Successful);
            }

            if (isRetry && result.Status != Enum.GetName(typeof(ResponseStatus), ResponseStatus.Successful))
            {
                result.RpaMessage = $"Manual retry - {result.RpaMessage}";
            }

            // The message is stored before branching, so every outcome of a check leaves the
            // latest bot message on the job.
            oJob.UpdateRpaMessage(result.RpaMessage);

            if (result.Status == Enum.GetName(typeof(ResponseStatus), ResponseStatus.Successful))
            {
                // The queue item id is recorded only on the first success; reruns already carry
                // "finished".
                if (!stepCode.ContainsKey("finished") && result.QueueitemId != null)
                {
                    stepCode = AddUiPathQueueitem(stepCode, result.QueueitemId);
                    logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating BotJob Data to: JobData: {JsonConvert.SerializeObject(stepCode)}");
                    logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating BotJob next runtime to: {DateTime.MaxValue.ToString()} Job Enabled: {oJob.Enabled.ToString()}");
                }

                // The job is marked finished before the rule runs, so if the rule throws, later
                // runs skip the bot and only retry the rule.
                SetFinishedJob(oJob, stepCode);
                bool bRulRuleResult = false;
                Exception exStepFailure = null;
                StringBuilder stblRules = new StringBuilder();
                // For example, idCase 42 and idWorkItem "7" give "doWorkItemById(42, 7);". This
                // code runs only when idRule is not positive.
                stblRules.AppendFormat("doWorkItemById({0}, {1});", idCase.ToString(), idWorkItem);
                string rpaMessage;
                // If the rule throws, ExecuteWorkItem has already disabled the job (and jobSch2's
                // row when present) and returns the exception message.
                bool resultRun = ExecuteWorkItem(idRule, stblRules.ToString(), bRulRuleResult, oJob, exStepFailure, jobSch2, out rpaMessage);
                if (!resultRun && !string.IsNullOrEmpty(rpaMessage))
                {
                    oJob.UpdateRpaMessage($"Error {rpaMessage}");
                }
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} CheckRPA -> Response: { resultRun.ToString() } checkResult: {result.Status}{result.QueueitemId}");
                return resultRun;
            }
            else if (result.Status == Enum.GetName(typeof(ResponseStatus), ResponseStatus.Error))
            {
                // The "rpaProvider" and "transitionGuid" keys must exist, or the indexer throws
                // KeyNotFoundException. A Blue Prism error returns false at once, with no retry
                // reset.
                if (stepCode["rpaProvider"] == Enum.GetName(typeof(Provider), Provider.BluePrism))
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(stepCode["transitionGuid"]))
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service
                        .DoWorkItemByIdWithErrorTransition(RPAUtils.GetSchedulerCredentials(), idCase, idWorkItem, stepCode["transitionGuid"]);
                    logManager.WriteInfo($"DoWorkItemByIdWithErrorTransition -> Idcase: {idCase} idWorkItem: {idWorkItem}{result.QueueitemId}");
                    SetFinishedJob(oJob, stepCode);
                    logManager.WriteInfo($"DoWorkItemByIdWithErrorTransition ---> Idcase: {idCase} idWorkItem: {idWorkItem}{result.QueueitemId}");
                    return true;
                }
                else if (result.QueueitemId != null)
                {
                    stepCode = AddUiPathQueueitem(stepCode, result.QueueitemId);
                }

                // The counter is restored to "initialRetries" (a required key) in the stored data,
                // and then false makes the caller disable the job.
                stepCode["retries"] = stepCode["initialRetries"];
                oJob.UpdateBotJobData(oJob.Id, JsonConvert.SerializeObject(stepCode));
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating JobData to stepCode['retries'] = stepCode['initialRetries'] -> Retries = {stepCode["initialRetries"]}");
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} stepcode: {JsonConvert.SerializeObject(stepCode)}");
                return false;
            }
            else
            {
                // A pending bot on a manual retry returns false without using up a retry.
                if (isRetry && result.Status != Enum.GetName(typeof(ResponseStatus), ResponseStatus.Successful))
                {
                    return false;
                }

                // A pending bot uses up one retry, for example "3" becomes "2", and the job is
                // rescheduled waitTime seconds ahead by UpdateBotJob.
                string rtdValue = stepCode["retries"];
                stepCode["retries"] = (Convert.ToInt32(rtdValue) - 1).ToString();
                UpdateBotJob(oJob, oJob.Id, result.QueueitemId, stepCode);
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating JobData to stepCode['retries'] -> {(Convert.ToInt32(rtdValue) - 1).ToString()}");
                return true;
            }
        }

        /// <summary>
        /// Launches the bot and marks the job finished. Depending on the reply, it then runs the
        /// work item, takes an error transition, or schedules a monitoring job. Returns false only
        /// when the launch throws something other than TransitionAlreadyMadeException.
        /// </summary>
        private static bool ExecuteBot(IScopeable scope, Guid? appEntityGuid, CJob oJob, Dictionary<string, string> stepCode, int idRule)
        {
            IRpaLog logManager = InitializeLog();
            Dictionary<string, string> result = null;
            long idWorkItem = oJob.idWorkitem;
            int idCase = oJob.ProcessId;
            // This parse sits outside the try block, so a missing or malformed "taskGuid" throws
            // to the caller.
            Guid idTask = Guid.Parse(stepCode["taskGuid"]);

            try
            {
                result = ServiceLocator.GlobalLazyComponentForLegacyCode<IRpaFacade>.Service.ExecuteRpaBotAsync(scope, idTask, appEntityGuid, idWorkItem);
            }
            catch (PrireNor.Web.Interfaces.ProcessEngine.Models.TransitionAlreadyMadeException)
            {
                // The transition already happened elsewhere, so the job is just closed as finished
                // with true.
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} ExecuteBot -> Transition already made");
                SetFinishedJob(oJob, stepCode);
                return true;
            }
            catch (Exception e)
            {
                registerEventLog(e);
                oJob.UpdateRpaMessage($"Error {e.Message}");
                return false;
            }

            // Marking the job finished before acting on the reply keeps later runs from launching
            // the bot again.
            SetFinishedJob(oJob, stepCode);

            // A null reply or "MappingAlreadyMade" means the bot's results are already in place,
            // so the work item is advanced at once.
            if (result == null || result.ContainsKey("MappingAlreadyMade"))
            {
                bool bRulRuleResult = false;
                Exception exStepFailure = null;
                StringBuilder stblRules = new StringBuilder();
                stblRules.AppendFormat("doWorkItemById({0}, {1});", idCase.ToString(), idWorkItem);
                string rpaMessage = string.Empty;
                bool resultProcess = ExecuteWorkItem(idRule, stblRules.ToString(), bRulRuleResult, oJob, exStepFailure, null, out rpaMessage);
                if (!resultProcess && !string.IsNullOrEmpty(rpaMessage))
                {
                    oJob.UpdateRpaMessage($"Error {rpaMessage}");
                }
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} ExecuteBot -> Response: {resultProcess.ToString()}");
            }

            if (result != null && result.ContainsKey("Error") && !string.IsNullOrEmpty(result["Error"]))
            {
                // The reply's non-empty "Error" value is passed as the transition guid for the
                // error transition.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.DoWorkItemByIdWithErrorTransition(RPAUtils.GetSchedulerCredentials(), idCase, idWorkItem.ToString(), result["Error"]);
                return true;
            }

            if (result != null)
            {
                // The reply dictionary becomes the monitoring job's step code, so it must contain
                // "rpaProvider" and, for providers other than AAE, "waitTime".
                CreateMonitoringJob(result, idWorkItem, idCase);
                //Registrar el monitoreo
            }
            logManager.WriteInfo($"[JOB ID] -> {oJob.Id} ExecuteBot -> Monitoring job was created");
            return true;
        }

        /// <summary>
        /// AAE bots with a "callback" key get a job that runs at DateTime.MaxValue and is not given
        /// to the background wrapper. Other bots get a job due waitTime seconds from now; for
        /// example, "30" at 10:00:00 gives 10:00:30.
        /// </summary>
        private static void CreateMonitoringJob(Dictionary<string, string> scopeJob, long idWorkItem, int idCase)
        {
            JobParameters jobParameters;
            if (scopeJob["rpaProvider"] != null && scopeJob["rpaProvider"] == Enum.GetName(typeof(Provider), Provider.AAE) && scopeJob.ContainsKey("callback"))
            {
                jobParameters = new JobParameters($"Bot RPA {idWorkItem}", $"Bot Task Case {idCase}", Prirenor.Interfaces.Jobs.JobType.Wait, DateTime.Now, false, Option<int>.None, idCase, idWorkItem, DateTime.MaxValue, null);
                RegisterRPAJob(idWorkItem, jobParameters, scopeJob, DateTime.MaxValue, false);
            }
            else
            {
                DateTime date = DateTime.Now;
                date = date.AddSeconds(Convert.ToInt32(scopeJob["waitTime"]));

                jobParameters = new JobParameters($"Bot RPA {idWorkItem}", $"Bot Task Case {idCase}", Prirenor.Interfaces.Jobs.JobType.Wait, DateTime.Now, true, Option<int>.None, idCase, idWorkItem, date, null);
                RegisterRPAJob(idWorkItem, jobParameters, scopeJob, date);
            }
        }

        /// <summary>
        /// Creates one job with one "BotTask" step whose code is the serialized scope, scheduled at
        /// dtRunDate. The job is queued in the background only when the scheduler type is "2" and
        /// executeSched2 is true. Failures are written to the event log and rethrown.
        /// </summary>
        private static void RegisterRPAJob(long idWorkItem, JobParameters jobParameters, Dictionary<string, string> scopeJob, DateTime dtRunDate, bool executeSched2 = true)
        {
            try
            {
                CJobManager jobManager = new CJobManager();

                CJob job = jobManager.CreateJob(jobParameters);
                job.AddJobStep("BotTask", JsonConvert.SerializeObject(scopeJob), 1, OnEndStep.QuitWithSuccess, OnEndStep.QuitWithFailure);

                job.AddJobSchedule("BotTask", false, dtRunDate);
                string schedulerType = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerType);
                if (!string.IsNullOrWhiteSpace(schedulerType) && schedulerType == "2" && executeSched2)
                {
                    var jobVO = job.ConvertToJobVO();
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobVO, JobContentType.Data, dtRunDate);
                }

                jobManager.Dispose();
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog($"Error while registering Timer execution for workitem {idWorkItem}. Encountered '{e.Message}'\n{e.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// Only the first call has an effect: it adds "finished" to the caller's dictionary, saves
        /// the job data and pushes the next run to DateTime.MaxValue. Later calls do nothing.
        /// </summary>
        private static void SetFinishedJob(CJob oJob, Dictionary<string, string> stepCode)
        {
            if (!stepCode.ContainsKey("finished"))
            {
                stepCode.Add("finished", "true");
                oJob.UpdateBotJobData(oJob.Id, JsonConvert.SerializeObject(stepCode));
                oJob.UpdateBotJobNextRunTime(DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Status is "false" when the deploy throws ApplicationException or returns null, and
        /// Successful when the mapping is already made. It is "true" after the reply is stored and
        /// a monitoring job is created, and Error when the reply has an "Error" key. Any other
        /// exception type propagates.
        /// </summary>
        private static ResponseRpaCheck ExecuteAutomationCallbackJob(CJob oJob, int jobId, Dictionary<string, string> stepCode, IScopeable caseScope, string idWorkItem, int idCase, Guid? entityId)
        {
            ResponseRpaCheck result = new ResponseRpaCheck();
            Dictionary<string, string> response;
            try
            {
                response = ServiceLocator.GlobalLazyComponentForLegacyCode<IRpaFacade>.Service.ExecuteAAEBotDeploy(caseScope, entityId, Convert.ToInt64(idWorkItem), stepCode);
            }
            catch (ApplicationException)
            {
                response = null;
            }

            if (response == null)
            {
                result.Status = "false";
                return result;
            }
            else if (response.ContainsKey("MappingAlreadyMade"))
            {
                result.Status = Enum.GetName(typeof(ResponseStatus), ResponseStatus.Successful);
            }
            else if (!response.ContainsKey("Error"))
            {
                // isFinal sets the next run to DateTime.MaxValue, and the deploy reply replaces
                // the step code as this job's data; the empty queue id skips queue tracking.
                UpdateBotJob(oJob, jobId, "", response, true);

                if (response != null)
                {
                    CreateMonitoringJob(response, Convert.ToInt64(idWorkItem), idCase);
                    //Registrar el monitoreo
                }

                result.Status = "true";
                return result;
            }
            else
            {
                result.Status = Enum.GetName(typeof(ResponseStatus), ResponseStatus.Error);
            }

            return result;
        }

        /// <summary>
        /// Turns a rule exception into a false result plus its message, after ExecuteException has
        /// logged it and disabled the job.
        /// </summary>
        private static bool ExecuteWorkItem(int IdRule, string Code, bool bRulRuleResult, CJob oJob, Exception exStepFailure, JobVO jobVo, out string rpaMessage)
        {
            rpaMessage = string.Empty;
            try
            {
                return RunRule(IdRule, Code, oJob);
            }
            catch (Exception ex)
            {
                ExecuteException(Code, bRulRuleResult, oJob, exStepFailure, jobVo, ex);

                rpaMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Detailed step and inner-exception logging happens only when the "Logging" app setting is
        /// "1". Event-log and RPA-log entries, and disabling oJob and/or the jobVo row, happen
        /// regardless of that setting.
        /// </summary>
        private static void ExecuteException(string Code, bool bRulRuleResult, CJob oJob, Exception exStepFailure, JobVO jobVo, Exception ex)
        {
            IRpaLog logManager = InitializeLog();
            if (ConfigurationManager.AppSettings["Logging"] != null && ConfigurationManager.AppSettings["Logging"] == "1")
            {
                string sFailure = "Job Step fails: " + Code;
                string sError = "Exception: " + ex.Message.ToString();

                CJobRunner.Log(sFailure);
                CJobRunner.Log(sError);

                CHelperTrace.LogSchedulerError(sFailure);
                CHelperTrace.LogSchedulerError(sError);
                if (ex.InnerException != null)
                {
                    string sInnerError = "InnerException: " + ex.InnerException.ToString();
                    CJobRunner.Log(sInnerError);
                    CHelperTrace.LogSchedulerError(sInnerError);
                }
            }

            registerEventLog(ex);

            logManager.WriteError(ex.Message);

            if (oJob != null)
            {
                oJob.SetEnabled(false);
                oJob.Update();
                logManager.WriteInfo($"Updating JobId: {oJob.Id} Enabled Job -> False");
            }
            if (jobVo != null)
            {
                DisableJob(jobVo.IdJob);
            }
        }

        /// <summary>
        /// Formats the exception with UtilServer and writes it under the scheduler service name.
        /// </summary>
        private static void registerEventLog(Exception ex)
        {
            string error = UtilServer.ExtractException(ex);
            var eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;

            eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), error);
        }

        /// <summary>
        /// Saves the step code as job data and sets the next run time, then queues the job in the
        /// background when the scheduler type is "2" and executeSched2 is true.
        /// </summary>
        private static void UpdateBotJob(CJob oJob, int idJob, string queueitemId, Dictionary<string, string> stepCode, bool isFinal = false, bool executeSched2 = true)
        {
            IRpaLog logManager = InitializeLog();
            DateTime date = DateTime.Now;
            try
            {
                string jobData = "";

                if (!string.IsNullOrEmpty(queueitemId))
                {
                    stepCode = AddUiPathQueueitem(stepCode, queueitemId);
                }

                // For example, waitTime "60" schedules the job one minute from now; a missing key
                // means now.
                int seconds = stepCode.ContainsKey("waitTime") ? Convert.ToInt32(stepCode["waitTime"]) : 0;
                date = isFinal ? DateTime.MaxValue : date.AddSeconds(seconds);

                jobData = JsonConvert.SerializeObject(stepCode);
                oJob.UpdateBotJobData(idJob, jobData);
                oJob.UpdateBotJobNextRunTime(date);
                logManager.WriteInfo($"[JOB ID] -> {oJob.Id} Updating BotJob next runtime to: {date.ToString()} Job Enabled: {oJob.Enabled.ToString()}");
                string schedulerType = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerType);
                if (!string.IsNullOrWhiteSpace(schedulerType) && schedulerType == "2" && executeSched2)
                {
                    var jobVO = oJob.ConvertToJobVO();
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobVO, JobContentType.Data, date);
                }
            }
            catch (Exception e)
            {
                // The error entry reads "idWorkItem" from the step code before the exception is
                // rethrown.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog($"Error while registering Timer execution for workitem {stepCode["idWorkItem"]}. Encountered '{e.Message}'\n{e.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// Keeps queue item ids newest first in the caller's dictionary, which must have a
        /// "queueItemId" key. A JSON array ["b","a"] plus "c" gives ["c","b","a"], and a plain "a"
        /// plus "c" gives ["c","a"].
        /// </summary>
        private static Dictionary<string, string> AddUiPathQueueitem(Dictionary<string, string> scopeBot, string queueItem)
        {
            List<string> listQueueItem = new List<string>();

            if (scopeBot["queueItemId"].ToString().StartsWith("["))
            {
                listQueueItem = JsonConvert.DeserializeObject<List<string>>(scopeBot["queueItemId"]);
                listQueueItem.Insert(0, queueItem);
                scopeBot["queueItemId"] = JsonConvert.SerializeObject(listQueueItem);
            }
            else
            {
                listQueueItem.Add(queueItem);
                listQueueItem.Add(scopeBot["queueItemId"]);
                scopeBot["queueItemId"] = JsonConvert.SerializeObject(listQueueItem);
            }

            return scopeBot;
        }

        /// <summary>
        /// A positive idRule runs that stored rule. Otherwise non-empty code is run, and with
        /// neither nothing runs and true is returned. On failure it records a "Not RPA error"
        /// message (the inner exception's message when present), saves and logs the job, then
        /// rethrows.
        /// </summary>
        private static bool RunRule(int idRule, string sCode, CJob job)
        {
            try
            {
                if (idRule > 0)
                {
                    CRuleEngine.processRule(CRuleManager.getRule(idRule));
                }
                else if (sCode.Length > 0)
                {
                    CRuleEngine.processCode(sCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                if (job != null)
                {
                    job.UpdateRpaMessage($"Not RPA error -- {(ex.InnerException != null ? ex.InnerException.Message : ex.Message)}"); 
                    job.Update();
                    job.addToExecutionLog();
                }

                throw ex;
            }
        }

        /// <summary>
        /// Disables the job row and clears its backgroundJobId with a parameterized query; a
        /// provider failure is wrapped in CSchedulerException.
        /// </summary>
        public static void DisableJob(int jobId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string query = "UPDATE JOB SET jobEnabled = 0, backgroundJobId = null WHERE idJob = @jobId";
                dataProvider.AddParameter("@jobId", Prirenor.DA.Defs.EDataType.Int, 0, jobId);
                dataProvider.RunQuery(query);
            }
            catch (ProviderException e)
            {
                throw new CSchedulerException(BaseApplicationException.ENumberError.NotSpecified, e.Message, e);
            }
        }

        /// <summary>
        /// Chooses the log level from the message text, testing the case-sensitive substring
        /// "Error" before "Warning".
        /// </summary>
        private static void WriteSpecificMessageTypeInLog(IRpaLog log, ResponseRpaCheck rpaCheck, CJob oJob)
        {
            if (rpaCheck.RpaMessage.Contains("Error"))
            {
                log.WriteError($"[JOB ID] -> {oJob.Id} Message: {rpaCheck.RpaMessage}");
            }
            else if (rpaCheck.RpaMessage.Contains("Warning"))
            {
                log.WriteWarning($"[JOB ID] -> {oJob.Id} Message: {rpaCheck.RpaMessage}");
            }
            else
            {
                log.WriteInfo($"[JOB ID] -> {oJob.Id} Message: {rpaCheck.RpaMessage}");
            }
        }

        /// <summary>
        /// Each call builds a new log manager on the RpaInterop trace.
        /// </summary>
        private static IRpaLog InitializeLog()
        {
            return new RpaLogManager("SchedulerOpen", Prirenor.Trace.TraceManager.GetTrace(Prirenor.Trace.PrireNorTraces.RpaInterop));
        }
    }
}
