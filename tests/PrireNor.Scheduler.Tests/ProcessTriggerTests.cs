using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
using Prirenor.BusinessEntities.Triggers;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.ProcessTriggers;
using Xunit;
using IBackgroundTriggerExecution = Prirenor.Interfaces.Scheduler.Triggers.IBackgroundTriggerExecution;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Process triggers: a change of an entity re-evaluates the conditions of the conditional
    /// tasks registered on it (rule manager, 022) and opens or holds the task through the process
    /// engine (017); the trigger's status goes to the repository.
    /// </summary>
    public class ProcessTriggerTests : IDisposable
    {
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        [Theory]
        // The condition now holds: the held task is opened.
        [InlineData(true, EWorkItemState.Suspended, EWorkItemState.Active)]
        // It no longer holds: the open task is held.
        [InlineData(false, EWorkItemState.Active, EWorkItemState.Suspended)]
        // Already in the state the condition asks for: nothing is changed.
        [InlineData(true, EWorkItemState.Active, null)]
        public void ConditionalTaskFollowsItsCondition(bool condition, EWorkItemState current, EWorkItemState? target)
        {
            var rule = Guid.NewGuid();
            var register = new ProcessTriggerRegister { IdCase = 3, IdWorkitem = 40, IdTask = 12, IdScope = 0, GuidProcessTrigger = Guid.NewGuid(), TaskType = (int)ETaskType.ConditionalTask };
            _env.Answers["ITriggerService.GetProcessTriggersRegisterEnt"] = args => new List<ProcessTriggerRegisterEnt> { new ProcessTriggerRegisterEnt { ProcessTriggerRegister = register } };
            _env.Answers["ITriggerService.GetEnabledProcessTrigger"] = args => new ProcessTrigger { Rule = rule };
            _env.Answers["IRuleManager.ProcessRuleForXPathableContext"] = args => condition;
            _env.Answers["IProcessEngineManager.IsOpenWorkitem"] = args => true;
            _env.Answers["IProcessEngineManager.GetWorkitemState"] = args => current;

            _env.Get<IBackgroundTriggerExecution>().ExecuteTrigger(new DataTriggerJobRunning { IdJob = 8, EntityGuid = Guid.NewGuid(), EntitySurrogateKey = 5, TriggerType = (int)TriggerType.ProcessTrigger });

            Assert.Equal(rule, _env.CallsTo("ProcessRuleForXPathableContext").Single().Args[0]);
            var update = _env.CallsTo("UpdateConditionalTask").SingleOrDefault();
            Assert.Equal(target, (EWorkItemState?)update?.Args[3]);
            if (update != null) Assert.Equal(new object[] { 3, 12 }, update.Args.Skip(1).Take(2));
            // The trigger ended without failure.
            Assert.Equal(2, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOBRUNNING")).Parameters["@status"]);
        }
    }
}
