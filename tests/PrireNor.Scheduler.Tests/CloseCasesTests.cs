using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Scheduler.Execution;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Prirenor.UtilCommon.Scheduler.Enum;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Move closed cases: the recurring job queues one close job per closed case, and each close
    /// step queues the next one through Hangfire, down to the repository's DELETE/INSERT statements.
    /// </summary>
    public class CloseCasesTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        /// <summary>Runs the queued close jobs one by one, as a Hangfire worker would; returns the steps run.</summary>
        private List<ECloseProcessNextStep> RunQueuedCloseJobs()
        {
            var steps = new List<ECloseProcessNextStep>();
            var processor = _env.Get<IAsynchCloseProcessProcessor>();
            var done = new HashSet<string>();
            while (true)
            {
                var next = _env.Storage.GetMonitoringApi().EnqueuedJobs("default", 0, 1000).FirstOrDefault(j => !done.Contains(j.Key));
                if (next.Key == null) return steps;
                done.Add(next.Key);
                var args = next.Value.Job.Args;
                var step = args.Count > 1 ? (ECloseProcessNextStep)Convert.ToInt32(args[1]) : ECloseProcessNextStep.DeleteScheduledJobs;
                steps.Add(step);
                if (args.Count > 1) processor.CloseProcess((CloseProcessParam)args[0], step);
                else processor.CloseProcess((CloseProcessParam)args[0]);
            }
        }

        [Fact]
        public void OnLineModeMovesEachClosedCaseStepByStep()
        {
            _env.Query = sql => sql.Contains("FROM WFCASE A") ? Env.Table("idCase appName", new object[] { 42, "Sales" }) : null;
            // Clean cases data "on line" (mode 2): the close chain goes past the first step.
            _env.Answers["IPrirenorInfoManager.GetValue"] = args => "2";

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.MoveClosedCases).ExecuteJob(null);
            var steps = RunQueuedCloseJobs();

            Assert.Equal(new[]
            {
                ECloseProcessNextStep.DeleteScheduledJobs,
                ECloseProcessNextStep.DeleteCanceledEventsByExclusion, ECloseProcessNextStep.DeleteCancelledWorkitems,
                ECloseProcessNextStep.MoveToPVCL, ECloseProcessNextStep.MoveToWFCaseCL, ECloseProcessNextStep.MoveToWorkitemCL,
                ECloseProcessNextStep.DeleteTemporalCaseRelatedTables, ECloseProcessNextStep.DeleteJob,
                ECloseProcessNextStep.DeleteAsynchWorkitem, ECloseProcessNextStep.DeleteScope
            }.Select(x => x.ToString()), steps.Select(x => x.ToString()));
            // The application's process-variable table, and the case's id on every statement.
            Assert.Contains(_env.Statements, s => s.Sql.Contains("INSERT INTO PVCLSales SELECT a.* FROM PVSales"));
            Assert.All(_env.Statements.Where(s => s.Sql.Contains("DELETE")), s => Assert.Equal(42L, Convert.ToInt64(s.Parameters.First(p => p.Key.Contains("idCase")).Value)));
        }

        [Fact]
        public void OtherModesOnlyDeleteTheScheduledJobs()
        {
            _env.Query = sql => sql.Contains("FROM WFCASE A") ? Env.Table("idCase appName", new object[] { 7, "Sales" }) : null;

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.MoveClosedCases).ExecuteJob(null);

            Assert.Equal(new[] { "DeleteScheduledJobs" }, RunQueuedCloseJobs().Select(x => x.ToString()));
            Assert.DoesNotContain(_env.Statements, s => s.Sql.Contains("WFCASECL"));
        }
    }
}
