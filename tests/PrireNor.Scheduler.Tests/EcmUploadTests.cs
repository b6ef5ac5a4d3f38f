using System;
using System.Linq;
using Prirenor.BusinessEntities.ECM;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// ECM asynchronous upload with the job queue (scheduler option 2): the upload is handed to
    /// the workflow's delayed actions, to run 035's send to the ECM once the case's changes commit.
    /// </summary>
    public class EcmUploadTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void UploadWaitsForTheWorkflowsDelayedActions()
        {
            _env.Answers["IPrirenorInfoManager.GetValue"] = args => "2";
            var job = new AsyncECMJob { IdFileUpload = 9 };

            _env.Get<PrireNor.Scheduler.ECM.IAsynchECMSchedulerFactory>().GetInstance().Schedule(job);

            // Nothing is sent before the workflow runs its delayed actions.
            Assert.Empty(_env.Statements);
            // The upload itself (035's SendToECMProcess) starts by taking the repository's
            // application lock on its own SQL Server connection (068's AppLockManager): the seam.
            Assert.IsType<Action>(_env.CallsTo("AddAction").Single().Args[0]);
            Assert.Empty(_env.Storage.GetMonitoringApi().ScheduledJobs(0, 10));
        }
    }
}
