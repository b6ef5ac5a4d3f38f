using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Scheduler.Email;
using PrireNor.Scheduler.Execution;
using Prirenor.BusinessEntities.Integration;
using Prirenor.UtilCommon.Scheduler.Enum;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Email integration: the browse job asks the integration facade (039) for new mail on the
    /// configured protocol, keeps the mails not stored yet (repository) and queues one processing job each.
    /// </summary>
    public class EmailIntegrationTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void BrowseStoresNewMailAndQueuesItsProcessing()
        {
            _env.Answers["IEmailIntegrationProcessorFacade.CheckForNewEmails"] = args => new List<EMailIntegrationData>
            {
                new EMailIntegrationData { MailId = "<m1@mail>" },
                new EMailIntegrationData()
            };

            _env.Get<IRecurrentJobProcessorFactory>().GetInstance(MaintenanceTaskType.EmailBrowser).ExecuteJob(null);

            Assert.Equal("IMAP", _env.CallsTo("CheckForNewEmails").Single().Args[0].ToString());
            var queued = _env.Storage.GetMonitoringApi().EnqueuedJobs("default", 0, 10).Select(j => j.Value.Job).ToList();
            // The ids the repository gave the stored mails.
            Assert.Equal(new[] { 101, 102 }, queued.Select(j => ((EmailData)j.Args[0]).IdEmail));
            Assert.All(queued, j => Assert.Equal(typeof(IEmailProcessorService), j.Type));
            // Only a mail with a message id can be checked for a copy already stored.
            Assert.Single(_env.Statements, s => s.Sql.StartsWith("SELECT") && s.Parameters.Values.Contains("<m1@mail>"));
            Assert.Equal(2, _env.Statements.Count(s => s.Sql.StartsWith("INSERT INTO BAEMAILINTEGRATIONDATA")));
            Assert.Empty(_env.CallsTo("RegisterEmailIntegrationTrace"));
        }
    }
}
