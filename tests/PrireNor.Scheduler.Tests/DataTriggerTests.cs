/*
 * Runs data triggers through the background trigger execution taken from the test environment. It
 * checks what that execution asks of the rule manager and the scope, and what it writes to the two
 * trigger tables. Each test builds a trigger holding rule actions and makes the rule calls succeed
 * or throw through the environment's answers. It then reads the recorded calls and the UPDATE
 * statements with their parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Scheduler;
using Xunit;
using IBackgroundTriggerExecution = Prirenor.Interfaces.Scheduler.Triggers.IBackgroundTriggerExecution;

namespace PrireNor.Scheduler.Tests
{
    /// <summary>
    /// Data triggers: the trigger that 035's TriggerManager hands to the background trigger
    /// execution runs its actions (a rule through 022's rule manager) in an admin scope, and its
    /// status goes to the repository (BADATATRIGGERJOB / BADATATRIGGERJOBRUNNING).
    /// </summary>
    public class DataTriggerTests : IDisposable
    {
        /// <summary>
        /// A fresh container, call log and Hangfire storage for each test; Dispose releases the
        /// storage.
        /// </summary>
        private readonly Env _env = Env.Start();
        public void Dispose() => _env.Dispose();

        /// <summary>
        /// Job 5 on an entity with surrogate key 77 and one rule action; retries is the count of
        /// earlier failed runs.
        /// </summary>
        private static DataTriggerJobRunning Trigger(Guid rule, int retries) => new DataTriggerJobRunning
        {
            IdJob = 5, EntityGuid = Guid.NewGuid(), EntitySurrogateKey = 77, TriggerType = (int)TriggerType.DataTrigger,
            DataTriggerGUID = Guid.NewGuid(), RetryingCount = retries,
            DataTrigger = new Prirenor.Metadata.Scheduler.DataTrigger.DataTrigger
            {
                Actions = new List<Prirenor.Metadata.Scheduler.DataTrigger.Action> { new Prirenor.Metadata.Scheduler.DataTrigger.Action { ActionId = rule, ActionType = ActionType.Rule } }
            }
        };

        [Fact]
        public void RuleActionRunsInTheEntityScopeAndIsLogged()
        {
            var rule = Guid.NewGuid();
            var trigger = Trigger(rule, 0);

            _env.Get<IBackgroundTriggerExecution>().ExecuteTrigger(trigger);

            // The scope is opened for the trigger's entity, with its key passed as a long.
            var scope = _env.CallsTo("createAdminScope").Single();
            Assert.Equal(new object[] { trigger.EntityGuid, 77L }, scope.Args);
            Assert.Equal(rule, _env.CallsTo("EvalRule").Single().Args[0]);
            Assert.Single(_env.CallsTo("commitData"));
            // The repository: the trigger ended (status 2, no retry) and is marked executed.
            var running = _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOBRUNNING"));
            Assert.Equal(2, running.Parameters["@status"]);
            Assert.Equal(5L, Convert.ToInt64(running.Parameters["@idJob"]));
            Assert.Equal(true, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOB SET status")).Parameters["@statusExecuted"]);
        }

        [Theory]
        // A failing rule is retried: the tenth failure still leaves the trigger pending, the eleventh ends it.
        [InlineData(8, 9, false)]
        [InlineData(10, 11, true)]
        public void FailingRuleIsRetriedUpToTenTimes(int retries, int newCount, bool finished)
        {
            // Every rule evaluation throws.
            _env.Answers["IRuleManager.EvalRule"] = args => throw new InvalidOperationException("rule failed");

            _env.Get<IBackgroundTriggerExecution>().ExecuteTrigger(Trigger(Guid.NewGuid(), retries));

            // The failed work is rolled back once.
            Assert.Single(_env.CallsTo("RollBack"));
            var running = _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOBRUNNING"));
            Assert.Equal(3, running.Parameters["@status"]);
            // The count goes up by exactly one on each failure; @statusExecuted below tells
            // whether the retrying stops.
            Assert.Equal(newCount, Convert.ToInt32(running.Parameters["@retryingCount"]));
            Assert.Equal(finished, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOB SET status")).Parameters["@statusExecuted"]);
        }

        [Fact]
        public void EarlierFailingActionIsRetriedThoughALaterOneSucceeds()
        {
            var failing = Guid.NewGuid();
            var trigger = Trigger(failing, 0);
            trigger.DataTrigger.Actions.Add(new Prirenor.Metadata.Scheduler.DataTrigger.Action { ActionId = Guid.NewGuid(), ActionType = ActionType.Rule });
            // Only the first action's rule throws; the second one returns null.
            _env.Answers["IRuleManager.EvalRule"] = args => (Guid)args[0] == failing ? throw new InvalidOperationException("rule failed") : (object)null;

            _env.Get<IBackgroundTriggerExecution>().ExecuteTrigger(trigger);

            // The failure does not keep the second action from being evaluated.
            Assert.Equal(2, _env.CallsTo("EvalRule").Count());
            var running = _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOBRUNNING"));
            Assert.Equal(3, running.Parameters["@status"]);
            // One failed action is enough to keep the trigger pending: status 3 and not executed.
            Assert.Equal(false, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOB SET status")).Parameters["@statusExecuted"]);
        }

        [Fact]
        public void TriggerWithoutActionsEnds()
        {
            var trigger = Trigger(Guid.NewGuid(), 0);
            // With no actions the trigger ends as a success.
            trigger.DataTrigger.Actions.Clear();

            _env.Get<IBackgroundTriggerExecution>().ExecuteTrigger(trigger);

            Assert.Equal(2, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOBRUNNING")).Parameters["@status"]);
            Assert.Equal(true, _env.Statements.Single(s => s.Sql.StartsWith("UPDATE BADATATRIGGERJOB SET status")).Parameters["@statusExecuted"]);
        }
    }
}
