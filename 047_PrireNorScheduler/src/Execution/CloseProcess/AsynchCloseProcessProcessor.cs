/*
 * Closes a workflow case in the background by running a chain of cleanup steps, each as its own
 * enqueued job. CloseProcess picks the SQL Server or Oracle step table from the data provider type
 * and runs the current step through ICloseProcessStep.DoStep. It then re-enqueues the same step if
 * the step ran out of its batch budget, or enqueues the step that the next-step table maps it to,
 * or stops when that mapping is null. ScriptCloseProcessStep runs a step's SQL statements in
 * capped batches, and DeleteScheduledJobsStep removes the case's background jobs through the
 * scheduler wrapper. The step tables and next-step maps are static and shared by every call.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Configuration;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Hangfire;


namespace PrireNor.Scheduler.Execution.CloseProcess
{
    using System.Linq.Expressions;

    using global::Prirenor.DA;

    using global::Prirenor.Injection;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal partial class AsynchCloseProcessProcessor : IAsynchCloseProcessProcessor
    {
        /// <summary>
        /// Scheduler wrapper with two uses: reading the clean-cases mode that picks the next-step
        /// map, and enqueuing the job that runs the following step.
        /// </summary>
        private readonly IWrapperSchedulerExecution _schedulerExecutor;
        /// <summary>
        /// Settings reader, queried only when a chain is at its first step.
        /// </summary>
        private readonly IPrirenorInfoManager _prirenorInfoManager;

        #region Scripts for each step
        private static readonly Dictionary<ECloseProcessNextStep, ICloseProcessStep> _scriptListSqlServer = new()
        {
            {
                ECloseProcessNextStep.DeleteCanceledEventsByExclusion,
                new ScriptCloseProcessStep(new[]
                    {
                        @" DELETE TOP(@maxRows) FROM WISTATELOG WHERE idWorkItem IN (SELECT idWorkitem FROM WORKITEM WITH (NOLOCK) WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase); ",
                        @" DELETE TOP(@maxRows) FROM TRANSITIONLOG WHERE idcase = @idCase AND idWorkitemTo IN (SELECT idWorkitem FROM WORKITEM WITH (NOLOCK) WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase); ",
                        @" DELETE TOP(@maxRows) FROM ASSIGNATIONLOG WHERE idWorkitem IN (SELECT idWorkitem FROM WORKITEM WITH (NOLOCK) WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase); ",
                        @" DELETE TOP(@maxRows) CURRENTASSIGNEE WHERE idWorkItem IN (SELECT idWorkitem FROM WORKITEM WITH (NOLOCK) WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase); ",
                        @" DELETE TOP(@maxRows) FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase; "
                    })
            },
            {
                ECloseProcessNextStep.DeleteCancelledWorkitems,
                new ScriptCloseProcessStep(new[]
                    {
                        @"DELETE TOP (@maxRows) FROM WORKITEM WHERE idCase = @idCase AND WICLOSED=1 AND WIEXTDURATION=-1; "
                    })
            },
            {
                ECloseProcessNextStep.MoveToPVCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"INSERT INTO PVCL{0} SELECT a.* FROM PV{0} a WHERE a.idCase = @idCase;
                DELETE PV{0} WHERE idCase = @idCase; ",
                    }, true)
            },
            {
                ECloseProcessNextStep.MoveToWFCaseCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"BEGIN TRAN;
                INSERT INTO WFCASECL
                        (idCase,casCreationDate
                        ,casSolutionDate,casEstimatedSolutionDate
                        ,priority,severity
                        ,idWorkflow,idCreatorUser
                        ,idCaseManager,idCaseState
                        ,idParentCase,idParentTask
                        ,idSubProcType,radNumber
                        ,idParentWorkItem,casExtEstimatedSolutionDate
                        ,idCasePath,ancestorPath
                        ,CaseClosed,amount
                        ,idOrg,duration
                        ,idCaseAccess,CaseGUID
                        ,hasCaseNumber
                        ,caseArchived
                        ,guidPlan
                        ,guidAdhocProcess)
            SELECT idCase,casCreationDate
                    ,CASE WHEN casEstimatedSolutionDate is null THEN GETDATE() ELSE casSolutionDate END AS casSolutionDate
                    , CASE WHEN casEstimatedSolutionDate is null THEN casSolutionDate ELSE casEstimatedSolutionDate END AS casEstimatedSolutionDate
                    ,priority,severity
                    ,idWorkflow,idCreatorUser
                    ,idCaseManager,idCaseState
                    ,idParentCase,idParentTask
                    ,idSubProcType,radNumber
                    ,idParentWorkItem,casExtEstimatedSolutionDate
                    ,idCasePath,ancestorPath
                    ,1 AS CaseClosed,amount
                    ,idOrg,duration
                    ,idCaseAccess,CaseGUID
                    ,CASE WHEN hasCaseNumber is null THEN 1 ELSE hasCaseNumber END AS hasCaseNumber
                    ,caseArchived
                    ,guidPlan
                    ,guidAdhocProcess
            FROM WFCASE
            WHERE WFCASE.CASECLOSED = 1 AND idCase = @idCase;
            DELETE WFCASE WHERE WFCASE.IDCASE = @idCase; 
            COMMIT;"
                    })
            },
            {
                ECloseProcessNextStep.MoveToWorkitemCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"INSERT INTO WORKITEMCL (idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, wiSolutionDate,
                        wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority)
                        SELECT idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, CASE WHEN wiSolutionDate is null Then GETDATE() ELSE wiSolutionDate END AS wiSolutionDate,
                        wiSubProcMICurrCount, wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiMultiInstanceEnded, wiParentMIId, guidWorkitem, isShared, guidActivity, guidAdhocTask, TransitionCounted, idWorkItemScope, wiPriority
                        FROM (
                        DELETE TOP(@maxRows) FROM WORKITEM OUTPUT DELETED.* WHERE idCase = @idCase) AS RowsToMove;"
                    })
            },
            {
                ECloseProcessNextStep.DeleteTemporalCaseRelatedTables,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE TOP(@maxRows) FROM SUBPROCMULTIINSTCOUNT WHERE idCase = @idCase; ",

                        "DELETE TOP(@maxRows) FROM ASSIGNATIONLOG WHERE idCase = @idCase; ",

                        "DELETE TOP(@maxRows) FROM BACASEACCESSOPEN WHERE idcaseaccess = @idCase; ",

                        "DELETE top(@maxRows) from SPLITEXITCOUNTER where idCase = @idCase"
                    })
            },
            {
                ECloseProcessNextStep.DeleteJob,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE TOP(@maxRows) FROM JOBSCHEDULE WHERE idJob IN (SELECT idJob FROM JOB  WITH (NOLOCK) WHERE idCase = @idCase); ",

                        "DELETE TOP(@maxRows) FROM JOBSTEP WHERE idJob IN (SELECT idJob FROM JOB  WITH (NOLOCK) WHERE idCase = @idCase); ",

                        "DELETE TOP(@maxRows) FROM JOBLOG WHERE idJob IN (SELECT idJob FROM JOB  WITH (NOLOCK) WHERE idCase = @idCase); ",

                        "DELETE TOP(@maxRows) FROM JOB WHERE idCase = @idCase; "
                    })
            },
            {
                ECloseProcessNextStep.DeleteAsynchWorkitem,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE TOP(@maxRows) FROM ASYNCHWORKITEMRUNNING WHERE idAsynchWorkitem IN (SELECT idAsynchWorkitem FROM ASYNCHWORKITEM WITH (NOLOCK) where idCase = @idCase)",

                        "DELETE TOP(@maxRows) FROM ASYNCHWIRETRY WHERE idAsynchWorkitem IN (SELECT idAsynchWorkitem FROM ASYNCHWORKITEM WITH (NOLOCK) where idCase = @idCase)",

                        "DELETE TOP(@maxRows) FROM ASYNCHWORKITEM WHERE idCase = @idCase"
                    })
            },
            {
                ECloseProcessNextStep.DeleteScope,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE TOP(@maxRows) FROM BAFILEUPLOG WHERE FULIDSCOPE IN (SELECT idscope FROM BASCOPE WITH (NOLOCK) WHERE idCase = @idCase); ",

                        "DELETE TOP(@maxRows) FROM BASCOPELOG WHERE idScope IN (SELECT idScope FROM BASCOPE WITH (NOLOCK) WHERE idCase = @idCase); ",

                        "DELETE TOP(@maxRows) FROM BASCOPE WHERE idCase = @idCase;"
                    })
            },
            {
                ECloseProcessNextStep.DeleteScheduledJobs,
                new DeleteScheduledJobsStep()
            }
        };

        private static readonly Dictionary<ECloseProcessNextStep, ICloseProcessStep> _scriptListOracle = new()
        {
            {
                ECloseProcessNextStep.DeleteCanceledEventsByExclusion,
                new ScriptCloseProcessStep(new[]
                    {
                        @" DELETE FROM WISTATELOG WHERE rownum <=@maxRows AND idWorkItem IN (SELECT idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase) ",
                        @" DELETE FROM TRANSITIONLOG WHERE  rownum <=@maxRows AND idcase = @idCase AND idWorkitemTo IN (SELECT idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase) ",
                        @" DELETE FROM ASSIGNATIONLOG WHERE  rownum <=@maxRows AND idWorkitem IN (SELECT idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase) ",
                        @" DELETE FROM CURRENTASSIGNEE WHERE  rownum <=@maxRows AND idWorkItem IN (SELECT idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase) ",
                        @" DELETE FROM WORKITEM WHERE  rownum <=@maxRows AND wiClosed = 1 AND idWorkItemState = 13 AND idCase = @idCase "
                    })
            },
            {
                ECloseProcessNextStep.DeleteCancelledWorkitems,
                new ScriptCloseProcessStep(new[]
                    {
                        @"DELETE FROM WORKITEM WHERE rownum <=@maxRows AND idCase = @idCase AND WICLOSED=1 AND WIEXTDURATION=-1 "
                    })
            },
            {
                ECloseProcessNextStep.MoveToPVCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"BEGIN
                INSERT INTO PVCL{0} SELECT a.* FROM PV{0} a WHERE a.idCase = {1};
                DELETE PV{0} WHERE idCase = {1};
                END;",
                    },
                    true)
            },
            {
                ECloseProcessNextStep.MoveToWFCaseCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"BEGIN
            INSERT INTO WFCASECL 
                        (idCase,casCreationDate
                        ,casSolutionDate,casEstimatedSolutionDate
                        ,priority,severity
                        ,idWorkflow,idCreatorUser
                        ,idCaseManager,idCaseState
                        ,idParentCase,idParentTask
                        ,idSubProcType,radNumber
                        ,idParentWorkItem,casExtEstimatedSolutionDate
                        ,idCasePath,ancestorPath
                        ,CaseClosed,amount
                        ,idOrg,duration
                        ,idCaseAccess,CaseGUID
                        ,hasCaseNumber
                        ,caseArchived
                        ,guidPlan
                        ,guidAdhocProcess)
            SELECT idCase,casCreationDate
                    ,CASE WHEN casEstimatedSolutionDate is null THEN SYSDATE ELSE casSolutionDate END AS casSolutionDate
                    , CASE WHEN casEstimatedSolutionDate is null THEN casSolutionDate ELSE casEstimatedSolutionDate END AS casEstimatedSolutionDate
                    ,priority,severity
                    ,idWorkflow,idCreatorUser
                    ,idCaseManager,idCaseState
                    ,idParentCase,idParentTask
                    ,idSubProcType,radNumber
                    ,idParentWorkItem,casExtEstimatedSolutionDate
                    ,idCasePath,ancestorPath
                    ,1 AS CaseClosed,amount
                    ,idOrg,duration
                    ,idCaseAccess,CaseGUID
                    ,CASE WHEN hasCaseNumber is null THEN 1 ELSE hasCaseNumber END AS hasCaseNumber
                    ,caseArchived
                    ,guidPlan
                    ,guidAdhocProcess
            FROM WFCASE
            WHERE WFCASE.CASECLOSED = 1 AND idCase = {1};
            DELETE FROM WFCASE WHERE idCase = {1};
            END;"
                    })
            },
            {
                ECloseProcessNextStep.MoveToWorkitemCL,
                new ScriptCloseProcessStep(new[]
                    {
                        @"INSERT INTO WORKITEMCL 
                (idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, wiSubProcMICurrCount,
                wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiClosed, wiSolutionDate, idWorkItemScope,
                wiMultiInstanceEnded, wiParentMIId, guidWorkitem, guidActivity, guidAdhocTask, isShared)

                SELECT idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, wiSubProcMICurrCount,
                wiSubProcMICountToWaitFor, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, wiClosed, CASE WHEN wiSolutionDate is null Then SYSDATE ELSE wiSolutionDate END AS wiSolutionDate, idWorkItemScope,
                wiMultiInstanceEnded, wiParentMIId, guidWorkitem, guidActivity, guidAdhocTask, isShared
                FROM WORKITEM
                WHERE rownum <=@maxRows AND idCase = @idCase AND idWorkItem NOT IN (SELECT idWorkItem FROM WORKITEMCL WHERE idCase = @idCase) ",
                        @"DELETE WORKITEM WHERE rownum <=@maxRows AND idCase = @idCase  "
                    })
            },
            {
                ECloseProcessNextStep.DeleteTemporalCaseRelatedTables,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE FROM SUBPROCMULTIINSTCOUNT WHERE rownum <=@maxRows AND idCase = @idCase ",

                "DELETE FROM ASSIGNATIONLOG WHERE rownum <=@maxRows AND idCase = @idCase ",

                "DELETE FROM BACASEACCESSOPEN WHERE rownum <=@maxRows AND idcaseaccess = @idCase ",

                "DELETE FROM SPLITEXITCOUNTER WHERE rownum <=@maxRows AND idCase = @idCase"
                    
                    })
            },
            {
                ECloseProcessNextStep.DeleteJob,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE FROM JOBSCHEDULE WHERE rownum <=@maxRows AND idJob IN (SELECT idJob FROM JOB WHERE idCase = @idCase) ",

                "DELETE FROM JOBSTEP WHERE rownum <=@maxRows AND idJob IN (SELECT idJob FROM JOB WHERE idCase = @idCase) ",

                "DELETE FROM JOBLOG WHERE rownum <=@maxRows AND idJob IN (SELECT idJob FROM JOB WHERE idCase = @idCase) ",

                "DELETE FROM JOB WHERE rownum <=@maxRows AND idCase = @idCase "
                    })
            },
            {
                ECloseProcessNextStep.DeleteAsynchWorkitem,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE FROM ASYNCHWORKITEMRUNNING WHERE rownum <=@maxRows AND idAsynchWorkitem IN (SELECT idAsynchWorkitem FROM ASYNCHWORKITEM where idCase = @idCase)",

                        "DELETE FROM ASYNCHWIRETRY WHERE rownum <=@maxRows AND idAsynchWorkitem IN (SELECT idAsynchWorkitem FROM ASYNCHWORKITEM where idCase = @idCase)",

                        "DELETE FROM ASYNCHWORKITEM WHERE rownum <=@maxRows AND idCase = @idCase"
                    })
            },
            {
                ECloseProcessNextStep.DeleteScope,
                new ScriptCloseProcessStep(new[]
                    {
                        "DELETE BAFILEUPLOG WHERE FULIDSCOPE IN (SELECT idscope FROM BASCOPE WHERE idCase = @idCase) AND rownum <= @maxRows ",

                "DELETE FROM BASCOPELOG WHERE rownum <=@maxRows AND idScope IN (SELECT idScope FROM BASCOPE WHERE idCase = @idCase) ",

                "DELETE FROM BASCOPE WHERE rownum <=@maxRows AND idCase = @idCase"
                    })
            },
            {
                ECloseProcessNextStep.DeleteScheduledJobs,
                new DeleteScheduledJobsStep()
            }
        };
        #endregion

        /// <summary>
        /// Next-step map built by CalculateNextSteps with argument 1. It is used only when the
        /// current step is DeleteScheduledJobs and the clean-cases mode is not 2. A null value ends
        /// the chain.
        /// </summary>
        private static Dictionary<ECloseProcessNextStep, ECloseProcessNextStep?> NextStepVersion1 = CalculateNextSteps(1);
        /// <summary>
        /// Next-step map built with argument 2. It is used for every step other than
        /// DeleteScheduledJobs, and for that step too when the clean-cases mode is 2.
        /// </summary>
        private static Dictionary<ECloseProcessNextStep, ECloseProcessNextStep?> NextStepVersion2 = CalculateNextSteps(2);
        /// <summary>
        /// Entry step of every chain started through the one-argument CloseProcess.
        /// IsRunningOnVersion2 checks for the same value.
        /// </summary>
        private static ECloseProcessNextStep FirstStep = ECloseProcessNextStep.DeleteScheduledJobs;


        /// <summary>
        /// Holds only the two injected services and no per-case state, so one instance can run
        /// steps for any number of cases.
        /// </summary>
        public AsynchCloseProcessProcessor(IWrapperSchedulerExecution executor, IPrirenorInfoManager prirenorInfoManager)
        {
            _schedulerExecutor = executor;
            _prirenorInfoManager = prirenorInfoManager;
        }


        /// <summary>
        /// Starts a close chain at FirstStep. Only that step goes through the clean-cases mode
        /// check that can select the version 1 step order.
        /// </summary>
        public void CloseProcess(CloseProcessParam closeProcessParam)
        {
            CloseProcess(closeProcessParam, FirstStep);
        }

        /// <summary>
        /// Runs one step for the case and schedules what must run next, so a close is spread over
        /// many jobs, each doing a bounded amount of work. Example with MaxRows 20 and
        /// MaxIterations 100: a step whose first statement matches 2000 rows spends all 100 batches
        /// and returns true, so it is re-enqueued as the same step. The rerun's first execution of
        /// that statement finds 0 rows, and the step goes on with its remaining statements.
        /// </summary>
        public void CloseProcess(CloseProcessParam closeProcessParam, ECloseProcessNextStep curStep)
        {
            Dictionary<ECloseProcessNextStep, ECloseProcessNextStep?> nextSteps;

            // Only the first step consults the clean-cases mode. Every later step uses the version
            // 2 order, whatever mode the chain began with.
            if (!this.IsRunningOnVersion2(curStep)) // curStep equals 16
            {
                var emDeleteJobsMode = _prirenorInfoManager.GetValue<int>(PrirenorInfoKeys.EmulateDeleteScheduledJobsStep);
                // Mode 2 selects version 2 from the start. Any other value selects version 1,
                // which then decides only the step that follows FirstStep.
                if (_schedulerExecutor.GetCleanCasesMode() == 2)
                {
                    nextSteps = NextStepVersion2;
                }
                else
                {
                    nextSteps = NextStepVersion1;
                }
            }
            else
            {
                nextSteps = NextStepVersion2;
            }

            // This provider is opened here only to read ProviderType. Each step opens its own
            // provider for the SQL it runs.
            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Per-job budget: a capped statement touches at most 20 rows per execution, and at
                // most 100 executions are shared by all statements of the step. One job therefore
                // changes at most 2000 rows through capped statements.
                int MaxRows = 20;
                int MaxIterations = 100;

                // Any provider type other than Oracle uses the SQL Server scripts.
                Dictionary<ECloseProcessNextStep, ICloseProcessStep> scriptList = dp.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle ?
                        _scriptListOracle : _scriptListSqlServer;

                // True means the step used up its iteration budget and must be resumed. False
                // means it finished or skipped itself, so the chain moves on.
                bool done = scriptList[curStep].DoStep(closeProcessParam, MaxRows, MaxIterations);
                // Defaults to the current step, which is what gets re-enqueued when the step
                // returns true.
                ECloseProcessNextStep? nextStep = curStep; // if next step is null, means that process has been completed

                if (!done)
                {
                    // A null mapping ends the chain, and a step missing from the map throws here.
                    nextStep = nextSteps[curStep];
                }

                if (nextStep != null)
                {
                    // The step is enqueued rather than called directly, so each step runs as its
                    // own background job with the same closeProcessParam and the chosen step.
                    _schedulerExecutor.EnqueueJob<IAsynchCloseProcessProcessor>(
                        processor => processor.CloseProcess(closeProcessParam, nextStep.Value));
                }
            }
        }

        /// <summary>
        /// False only for DeleteScheduledJobs, the step chains start at. Any other step is treated
        /// as part of a version 2 run.
        /// </summary>
        private bool IsRunningOnVersion2(ECloseProcessNextStep curStep)
        {
            return curStep != ECloseProcessNextStep.DeleteScheduledJobs;
        }
    }

    /// <summary>
    /// A step made of an ordered list of SQL statements. Each statement is repeated in capped
    /// batches until it affects fewer rows than the cap.
    /// </summary>
    internal class ScriptCloseProcessStep : ICloseProcessStep
    {
        /// <summary>
        /// Statements run in list order, and a statement starts only after the previous one has
        /// drained, so the order within the script tables matters.
        /// </summary>
        private readonly IEnumerable<string> _scripts;

        /// <summary>
        /// When set, the statements put AppName into table names as {0}, so the name is checked
        /// before any SQL runs.
        /// </summary>
        private readonly bool _checkAppName;

        public ScriptCloseProcessStep(IEnumerable<string> scripts, bool checkAppName = false)
        {
            _scripts = scripts;
            _checkAppName = checkAppName;
        }

        bool ICloseProcessStep.DoStep(CloseProcessParam closeProcessParam, int MaxRows, int MaxIterations)
        {
            return ProcessStep(closeProcessParam, MaxRows, MaxIterations);
        }

        /// <summary>
        /// Returns true to ask the caller to re-enqueue this same step. It returns false when every
        /// statement drained or the app name was rejected. A resumed step restarts from the first
        /// statement, and statements that already drained then match 0 rows and end after one
        /// execution each.
        /// </summary>
        private bool ProcessStep(CloseProcessParam closeProcessParam, int MaxRows, int MaxIterations)
        {
            // A missing app name skips the step: false is returned, nothing runs, and the chain
            // moves on to the next step.
            if (_checkAppName && string.IsNullOrEmpty(closeProcessParam.AppName)) return false;
            // AppName is spliced into table names by string.Format, so only a name made entirely
            // of word characters reaches the SQL text. Any other name also skips the step.
            if (_checkAppName && !Regex.IsMatch(closeProcessParam.AppName, @"^\w+$")) return false;

            var AsynchCloseProcessYield = false;

            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Shared by all statements of the step and not reset per statement, so a long
                // first statement leaves fewer executions for the rest.
                int MaxIterationsPolicy = MaxIterations;

                foreach (var script in _scripts)
                {
                    var done = false;
                    // A statement stops when it affects fewer rows than MaxRows or when the shared
                    // budget reaches 0.
                    while (!done && MaxIterationsPolicy > 0)
                    {
                        // {0} becomes AppName and {1} the case id. Statements without placeholders
                        // come through unchanged.
                        var query = string.Format(script, closeProcessParam.AppName, closeProcessParam.IdCase);
                        dp.AddParameter("idCase", Prirenor.DA.Defs.EDataType.BigInt, 0, closeProcessParam.IdCase);
                        dp.AddParameter("maxRows", Prirenor.DA.Defs.EDataType.Int, 0, MaxRows);
                        var rows = dp.ExecuteQuery(query);
                        // A full batch, such as 20 rows of 20, means more rows may remain, so the
                        // statement runs again. 19 rows or fewer means it has drained.
                        done = rows < MaxRows;
                        MaxIterationsPolicy -= 1;
                    }

                    // The step yields whenever the budget is spent, even if the last execution
                    // drained its statement. With 1990 matching rows, the 100th batch affects 10
                    // rows and ends the statement, but the budget is 0. The step still returns
                    // true, and later statements wait for the rerun.
                    if (MaxIterationsPolicy <= 0)
                    {
                        AsynchCloseProcessYield = true;
                        break;
                    }
                }
            }

            return AsynchCloseProcessYield;
        }
    }

    /// <summary>
    /// Step that removes the case's jobs from the background scheduler. It touches only scheduler
    /// entries and leaves JOB rows to the DeleteJob step.
    /// </summary>
    internal class DeleteScheduledJobsStep : ICloseProcessStep
    {
        bool ICloseProcessStep.DoStep(CloseProcessParam closeProcessParam, int MaxRows, int MaxIterations)
        {
            return DeleteScheduledJobs(closeProcessParam, MaxRows, MaxIterations);
        }

        private bool DeleteScheduledJobs(CloseProcessParam closeProcessParam, int MaxRows, int MaxIterations)
        {
            // Resolved through the service locator at call time, because the step is created with
            // no arguments inside the static tables.
            var schedulerExecutor = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;

            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                dp.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, closeProcessParam.IdCase);
                // Returns only rows that carry a background job id, so jobs never handed to the
                // scheduler are left alone here.
                const string queryIds = "SELECT backgroundJobId, idJob FROM JOB WHERE idCase = @idCase AND backgroundJobId IS NOT NULL ";
                var jobRows = dp.RunQuery(queryIds, "jobs");

                if (jobRows != null && jobRows.Tables.Count > 0)
                {
                    foreach (DataRow jobRow in jobRows.Tables[0].Rows)
                    {
                        var backgroundJobId = (string)jobRow[0];
                        // The id in column 0 of each row goes to the scheduler wrapper, with one
                        // removal call per row.
                        schedulerExecutor.RemoveJob(backgroundJobId);
                    }

                    // Returns false on both paths, so this step never asks to be resumed and the
                    // chain advances after a single run.
                    return false;
                }
            }

            // Reached when the query returns no table, with the same result as after removing
            // jobs.
            return false;
        }
    }
}
