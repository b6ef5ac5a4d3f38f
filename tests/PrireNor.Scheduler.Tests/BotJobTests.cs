using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// RPA bot jobs: an internal job named "Bot ..." starts its bot through the RPA facade (039,
    /// which calls UiPath / Automation Anywhere / Blue Prism) and books the monitoring job.
    /// </summary>
    public class BotJobTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Fact]
        public void StartingABotBooksItsMonitoringJob()
        {
            var task = Guid.NewGuid();
            _env.Answers["IRpaFacade.ExecuteRpaBotAsync"] = args => new Dictionary<string, string> { { "rpaProvider", "UiPath" }, { "waitTime", "30" }, { "jobId", "77" } };
            _env.Answers["IPrirenorInfoManager.GetValue"] = args => "2";
            // The bot job as the repository holds it.
            _env.Query = sql => sql.Contains("FROM JOB ")
                ? Env.Row(sql, new Dictionary<string, object> { { "idJob", 4 }, { "idCase", 3 }, { "idWorkItem", 40L }, { "jobName", "Bot RPA 40" }, { "jobEnabled", true }, { "jobType", (int)JobType.Wait }, { "jobCreationDate", DateTime.Today } })
                : null;
            _env.Scalar = sql => sql.Contains("jobEnabled") ? (object)true : null;
            var job = new JobVO
            {
                IdJob = 4, Name = "Bot RPA 40", JobType = JobType.Wait, Enabled = true, IdCase = 3, IdWorkItem = 40,
                Steps = new List<StepVO> { new StepVO { Code = JsonConvert.SerializeObject(new Dictionary<string, string> { { "startJob", "1" }, { "taskGuid", task.ToString() } }), OnStepSuccess = OnEndStep.QuitWithSuccess, OnStepFailure = OnEndStep.QuitWithFailure } }
            };

            var start = DateTime.UtcNow;
            _env.Get<IBackgroundJobProcessorFactory>().GetInstance(JobContentType.Data).ProcessJob(null, job);

            var call = _env.CallsTo("ExecuteRpaBotAsync").Single();
            Assert.Equal(task, call.Args[1]);
            Assert.Equal(40L, call.Args[3]);
            // The monitoring job is a new internal job, booked on Hangfire after the bot's wait time.
            Assert.Contains(_env.Statements, s => s.Sql.StartsWith("INSERT INTO JOB ") && s.Parameters.Values.Contains("Bot RPA 40"));
            var monitoring = _env.Storage.GetMonitoringApi().ScheduledJobs(0, 10).Single().Value;
            Assert.Equal("ExecuteJob", monitoring.Job.Method.Name);
            Assert.InRange(monitoring.EnqueueAt, start.AddSeconds(29), DateTime.UtcNow.AddSeconds(31));
            // No success rule is set for the job: none runs.
            Assert.Empty(_env.CallsTo("ProcessRule"));
        }
    }
}
