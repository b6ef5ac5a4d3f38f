using System;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using PrireNor.WFES.WFE.AsynchExecution;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// Retrying an asynchronous activity (the portal's "enable" of failed activities) on the
    /// background scheduler. Seam: the scheduler.
    /// </summary>
    [Collection("Settings")]
    public class AsynchExecutionTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public AsynchExecutionTests()
        {
            _db.Reset();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        // The scheduler refuses the job of activity 31: the retry is rolled back and the caller
        // is told (the portal used to report it as enabled while it never ran).
        [Fact]
        public void ARetryTheSchedulerRefusesIsReportedToTheCaller()
        {
            _db.Scalar = s => s.Sql.Contains("UPDATE ASYNCHWORKITEM") ? "job-31" : null;
            var scheduler = new Fake<IWrapperSchedulerExecution>().On("RequeueJob", a => throw new InvalidOperationException("scheduler storage unavailable"));

            var error = Assert.Throws<InvalidOperationException>(() => new DefaultAsynchExecutionHelper(scheduler.Object).EnableAsynchExecution(31L));

            Assert.Equal("scheduler storage unavailable", error.Message);
            Assert.Contains("RequeueJob(job-31)", scheduler.Calls);
        }
    }
}
