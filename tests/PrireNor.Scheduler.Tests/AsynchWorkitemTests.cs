using System;
using System.Linq;
using PrireNor.Scheduler.Execution;
using Prirenor.UtilCommon.Scheduler.Enum;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Asynchronous work items, moved to scheduler 2.0: the pending asynchronous activities
    /// (repository) become Hangfire jobs of the workflow engine, which runs the service calls.
    /// </summary>
    public class AsynchWorkitemTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void PendingActivitiesAreQueuedForTheWorkflowEngine()
        {
            _env.Query = sql =>
                sql.Contains("FROM ASYNCHWORKITEM A")
                    ? Env.Table("idAsynchWorkitem idTask awCreationDate idCase idWorkitem awState tskAsynchTimeout tskNumberOfRetries tskRetryInterval tskPriority",
                        new object[] { 70L, 12, DateTime.Today, 3, 40L, 0, 30, 2, 60, 1 },
                        new object[] { 71L, 13, DateTime.Today, 3, 41L, 0, 30, 2, 60, 1 })
                    // Task 12 exists; task 13 is unknown and its activity is left alone.
                    : sql.Contains("FROM VWBA_TASK") && Equals(_env.Statements.Last().Parameters["@key"], 12) ? Env.Row(sql, new System.Collections.Generic.Dictionary<string, object> { { "idTask", 12 }, { "tskName", "CallService" } })
                    : null;

            _env.Get<IScheduledTaskMigratorFactory>().GetInstance(Prirenor.Interfaces.Jobs.MaintenanceTaskType.AsynchWorkitems).MigrateTasks();

            var job = _env.Storage.GetMonitoringApi().EnqueuedJobs("default", 0, 10).Single();
            // The job the workflow engine (017's WFBackgroundExecution) implements and queues itself.
            Assert.Equal(typeof(Prirenor.UtilCommon.Scheduler.Interfaces.IWFBackgroundExecution), job.Value.Job.Type);
            Assert.Equal("DoAsynchExecutionsJob", job.Value.Job.Method.Name);
            var item = (Prirenor.UtilCommon.Scheduler.VOs.AsynchWorkitemVO)job.Value.Job.Args[1];
            Assert.Equal(70L, item.IdAsynchWorkItem);
            Assert.Equal(2, item.NumberOfRetries);
            Assert.Equal(60, item.RetryInterval);
            // The activity row keeps the Hangfire job's id.
            Assert.Contains(_env.Statements, s => s.Sql.Contains("UPDATE ASYNCHWORKITEM") && s.Parameters.Values.Contains(job.Key));
        }
    }
}
