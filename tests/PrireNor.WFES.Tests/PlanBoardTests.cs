/*
 * Runs PlanExecutionManager and PlanConfigurationManager over Fake objects for the plan store and
 * the process engine. Each test scripts answers with On, calls one operation and then compares the
 * recorded Calls, as text and in order, with the expected sequence. The checks centre on
 * transactions: a case is created or aborted only between BeginTransaction and CommitTransaction,
 * and a refused or failing operation ends in RollBackTransaction with no state change. xUnit
 * creates the class anew for each test, so both fakes start with no answers and no calls, while
 * the guids are static and shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// The plan board's rules: running, aborting and generating plans over the plan store and the
    /// process engine.
    /// </summary>
    public class PlanBoardTests
    {
        private readonly Fake<IPlanMetadataManager> _plans = new Fake<IPlanMetadataManager>();
        private readonly Fake<IProcessEngineManager> _engine = new Fake<IProcessEngineManager>();
        /// <summary>
        /// Static, so one set of ids per run; in the abort test P is the plan, C its child and G
        /// the child of C.
        /// </summary>
        private static readonly Guid P = Guid.NewGuid(), C = Guid.NewGuid(), G = Guid.NewGuid(), Parent = Guid.NewGuid();

        /// <summary>
        /// The scope manager fake gets no scripted answers in any test.
        /// </summary>
        private PlanExecutionManager Execution() =>
            new PlanExecutionManager(_plans.Object, _engine.Object, new Fake<IScopeManager>().Object);

        [Fact]
        public void ExecutePlanRunsAPendingPlanAsACaseUnderItsParentWorkflow()
        {
            var plan = new Plan { Id = P, CurrentState = PlanState.PENDING, ParentWorkItem = Parent };
            _plans.On("GetIdTaskWorkItemPlan", a => 40);
            // The 7 returned for the workflow lookup reappears as the third argument of
            // CreatePlanCase in the expected calls.
            _engine.On("BeginTransaction", a => (bool?)true).On("GetIdWorkFlow", a => 7).On("CreatePlanCase", a => new Case());

            Assert.NotNull(Execution().ExecutePlan(plan, null));

            Assert.Equal(PlanState.EXECUTING, plan.CurrentState);
            // Order matters: the transaction opens first, the parent's workflow is looked up, the
            // case is created, and only then is the transaction committed.
            Assert.Equal(new[] { "BeginTransaction()", $"GetIdWorkFlow({Parent})", $"CreatePlanCase({P}, null, 7, {Parent})", "CommitTransaction(True, 0, null)" }, _engine.Calls);
            // Contains rather than Equal because the plan store sees other calls too; the plan is
            // recorded after its state moved to EXECUTING.
            Assert.Contains("UpdatePlan(" + plan + ")", _plans.Calls);
        }

        // The plan, its children and their children are aborted; only the plans with a case have
        // a case to abort, all in one transaction.
        [Fact]
        public void AbortPlanAbortsTheCasesOfThePlanAndAllItsDescendants()
        {
            // The tree walked here: P has child C, C has child G, and G answers null, which ends
            // the descent. Case ids are P 10, C 0 and G 12.
            _plans.On("GetPlan", a => new Plan { CurrentState = PlanState.EXECUTING })
                .On("GetIdChildPlan", a => (Guid)a[0] == P ? new List<Guid> { C } : (Guid)a[0] == C ? new List<Guid> { G } : null)
                .On("GetIdCasePlan", a => (Guid)a[0] == P ? 10 : (Guid)a[0] == G ? 12 : 0);
            _engine.On("BeginTransaction", a => (bool?)true);

            Execution().AbortPlan(null, P);

            // C's case id 0 produces no AbortPlanCase, so only 10 and 12 are aborted, both inside
            // the single transaction.
            Assert.Equal(new[] { "BeginTransaction()", "AbortPlanCase(null, 10)", "AbortPlanCase(null, 12)", "CommitTransaction(True, 0, null)" }, _engine.Calls);
            // All three plans change state in one call, in the order P, C, G.
            Assert.Contains($"ChangePlanState([{P} {C} {G}], Aborted)", _plans.Calls);
        }

        [Fact]
        public void AFailedCaseAbortRollsBackAndLeavesThePlanStates()
        {
            // Only GetPlan and GetIdCasePlan are scripted, and every plan answers case 10.
            _plans.On("GetPlan", a => new Plan { CurrentState = PlanState.EXECUTING }).On("GetIdCasePlan", a => 10);
            _engine.On("BeginTransaction", a => (bool?)true).On("AbortPlanCase", a => throw new InvalidOperationException("locked"));

            // The engine's exception comes back wrapped in a WorkflowException, the original kept
            // as InnerException.
            var ex = Assert.Throws<WorkflowException>(() => Execution().AbortPlan(null, P));

            Assert.Equal("locked", ex.InnerException.Message);
            // The last engine call is the rollback, so no commit follows the failed abort.
            Assert.Equal("RollBackTransaction(0, True)", _engine.Calls.Last());
            // No state change is written once the abort has failed.
            Assert.DoesNotContain(_plans.Calls, c => c.StartsWith("ChangePlanState"));
        }

        // A plan that is not pending is not run; the transaction begun for it is rolled back, not
        // left open.
        [Fact]
        public void ExecutePlanOfAPlanNotPendingRollsBackItsTransaction()
        {
            _engine.On("BeginTransaction", a => (bool?)true);

            // A plan already EXECUTING is not pending, so ExecutePlan returns null and creates no
            // case.
            Assert.Null(Execution().ExecutePlan(new Plan { Id = P, CurrentState = PlanState.EXECUTING }, null));

            Assert.Equal(new[] { "BeginTransaction()", "RollBackTransaction(0, True)" }, _engine.Calls);
        }

        // A failed activity edit is rolled back and reported to the caller, not taken for done.
        [Fact]
        public void AFailedActivityEditRollsBackAndIsReported()
        {
            _plans.On("UpdateActivityPlan", a => throw new InvalidOperationException("locked"));
            _engine.On("BeginTransaction", a => (bool?)true);

            // Unlike AbortPlan, the edit lets the store's exception through unwrapped.
            var ex = Assert.Throws<InvalidOperationException>(() => new PlanConfigurationManager(_plans.Object, _engine.Object).EditActivity(new Activity { Id = C, IdPlan = P }));

            Assert.Equal("locked", ex.Message);
            Assert.Equal(new[] { "BeginTransaction()", "RollBackTransaction(0, True)" }, _engine.Calls);
        }

        [Fact]
        public void APlanGeneratedFromATemplateGetsNewActivitiesLinkedAsInTheTemplate()
        {
            // Template ids, used to check that the generated activities get fresh ones.
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            var template = new Plan
            {
                WaitForCompletion = true,
                Activities = new List<Activity> { new Activity { Id = a, Name = "Draft" }, new Activity { Id = b, Name = "Review" } },
                Transitions = new List<Transition> { new Transition { idActivityFrom = a, idActivityTo = b } },
            };
            var created = new List<Activity>();
            var transitions = new List<ActivityTransition>();
            // The answers capture what the manager hands to the store, so the generated activities
            // and transitions can be inspected afterwards.
            _plans.On("GetPlanTemplate", x => new PlanTemplate { Plan = template })
                .On("CreateActivityPlan", x => { created.Add((Activity)x[0]); return null; })
                .On("CreateTransitionPlan", x => { transitions.AddRange((List<ActivityTransition>)x[0]); return null; });
            // The creator id 5 should become the assigned user of every generated activity.
            var plan = new Plan { IdUserCreator = 5 };

            // The returned id is the new plan's id; the second argument is a random template id,
            // answered regardless by GetPlanTemplate.
            Guid id = new PlanConfigurationManager(_plans.Object, _engine.Object).GeneratePlanFromTemplate(plan, Guid.NewGuid());

            // WaitForCompletion is copied from the template onto the plan being generated.
            Assert.True(plan.WaitForCompletion);
            Assert.Equal(new[] { "Draft", "Review" }, created.Select(x => x.Name));
            Assert.All(created, x => { Assert.Equal(id, x.IdPlan); Assert.Equal(5, x.UserAssigned); Assert.NotEqual(a, x.Id); Assert.NotEqual(b, x.Id); });
            var transition = Assert.Single(transitions);
            // The template's link a to b is remapped to the new Draft and Review ids, in template
            // order, and tied to the new plan.
            Assert.Equal((created[0].Id, created[1].Id, id), (transition.IdActivityFrom, transition.IdActivityTo, transition.IdPlan));
        }
    }
}
