using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Web.Interfaces.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using Xunit;

namespace PrireNor.Scheduler.Tests
{
    using CustomJob = Prirenor.Metadata.Scheduler.Custom.Job;

    /// <summary>
    /// Custom jobs (metadata jobs, by GUID): the background job processor the factory gives for
    /// the content type runs each step's rule through the rule manager (022), then writes the job's
    /// next run to the repository (CUSTOMJOBDATA), or disables the job when a step quits with failure.
    /// </summary>
    public class CustomJobTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        private readonly CustomJob _job = new CustomJob { Id = Guid.NewGuid(), Enabled = true };
        private readonly Guid _first = Guid.NewGuid(), _second = Guid.NewGuid();

        public CustomJobTests()
        {
            _env.Answers["IMetadataManager.GetById"] = args => _job;
        }

        public void Dispose() => _env.Dispose();

        private JobVO Job(OnEndStep whenSecondFails) => new JobVO
        {
            GuidJob = _job.Id.ToString(), Name = "Nightly", JobType = JobType.User, Enabled = true,
            Steps = new List<StepVO>
            {
                new StepVO { GuidRule = _first, OnStepSuccess = OnEndStep.GoToNextStep, OnStepFailure = OnEndStep.QuitWithFailure },
                new StepVO { GuidRule = _second, OnStepSuccess = OnEndStep.GoToNextStep, OnStepFailure = whenSecondFails }
            }
        };

        private void Run(JobVO job) =>
            _env.Get<IBackgroundJobProcessorFactory>().GetInstance(JobContentType.Metadata).ProcessJob(null, job);

        [Fact]
        public void StepsRunInOrderThenTheJobIsMarkedDone()
        {
            Run(Job(OnEndStep.QuitWithFailure));

            Assert.Equal(new object[] { _first, _second }, _env.CallsTo("ProcessRule").Select(c => c.Args[0]));
            // Not recurring: no next run (DateTime.MaxValue) for the job.
            var write = _env.Statements.Single(s => s.Sql.Contains("CUSTOMJOBDATA") && !s.Sql.StartsWith("SELECT"));
            Assert.Equal(_job.Id, write.Parameters["@guidJob"]);
            Assert.True(_job.Enabled);
        }

        [Theory]
        // A failing step that quits with failure stops the job and disables it.
        [InlineData(OnEndStep.QuitWithFailure, false)]
        // One that goes on ends the run normally.
        [InlineData(OnEndStep.GoToNextStep, true)]
        public void FailingStepFollowsItsOnFailureRule(OnEndStep whenFails, bool stillEnabled)
        {
            _env.Answers["IRuleManager.ProcessRule"] = args => (Guid)args[0] == _second ? throw new InvalidOperationException("rule failed") : (object)null;

            Run(Job(whenFails));

            Assert.Equal(stillEnabled, _job.Enabled);
            Assert.Equal(!stillEnabled, _env.CallsTo("Save").Any());
        }

        [Fact]
        public void StepThatQuitsWithSuccessEndsTheJob()
        {
            var job = Job(OnEndStep.QuitWithFailure);
            job.Steps[0].OnStepSuccess = OnEndStep.QuitWithSuccess;

            Run(job);

            Assert.Equal(new object[] { _first }, _env.CallsTo("ProcessRule").Select(c => c.Args[0]));
        }
    }
}
