/*
 * Tests the quick-actions facade, which is built by name through WebServices.Create over a
 * services object whose answers are set up per test. The facade asks the services for the task's
 * flow element and then for that element's activity actions, leaves out disabled actions, and asks
 * for a label for each remaining action. When GetQuickActionFromCache answers false and the
 * settings are loaded, the result is kept per task, so a second request returns the same list
 * without asking again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Rules.QuickActions;
using PrireNor.Web.Interfaces.QuickAction;
using PrireNor.Web.Services.Rest.QuickActionsHandler.Service;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The quick actions of a task (the inbox's action buttons): the activity's quick actions
    /// stored under the task's flow element, the enabled ones, with their rule and label.
    /// </summary>
    public class QuickActionsTests
    {
        /// <summary>
        /// These are shared by every test: the only flow element the services know, and the rule
        /// the approve action points at.
        /// </summary>
        private static readonly Guid FlowElement = Guid.NewGuid();
        private static readonly Guid Rule = Guid.NewGuid();

        /// <summary>
        /// withoutCache is returned as GetQuickActionFromCache's answer, so true turns caching off
        /// and false turns it on. The task argument is the only task for which a flow element is
        /// found.
        /// </summary>
        private static Fake<IQuickActionsServices> Services(bool withoutCache, Guid task)
        {
            // This is the only action with both a rule reference and action names, so its rule
            // Guid and "next" must come through.
            var approve = new QuickAction { Id = Guid.NewGuid(), Enable = true, Actions = new List<string> { "next" },
                ButtonRule = new QuickActionRule { Baref = new QuickActionBaref { Ref = new QuickActionRef { Guid = Rule } } } };
            // This action is disabled, so it must be left out: three stored actions give two in
            // the result.
            var hidden = new QuickAction { Id = Guid.NewGuid(), Enable = false, ButtonRule = new QuickActionRule() };
            var plain = new QuickAction { Id = Guid.NewGuid(), Enable = true, ButtonRule = new QuickActionRule() };
            var activity = new ActivityQuickAction { Id = Guid.NewGuid(), Actions = new List<QuickAction> { approve, hidden, plain } };
            // Any other task yields a null flow element, and any other element yields an empty
            // activity list. Each label embeds the action's Id, so every label can be matched to
            // its action.
            return new Fake<IQuickActionsServices>()
                .On("GetQuickActionFromCache", a => withoutCache)
                .On("GetFlowElementCatalogFromGuidTask", a => (Guid)a[0] == task ? new FlowElementCatalog { Id = FlowElement } : null)
                .On("GetActivityActions", a => (Guid)a[0] == FlowElement ? new List<ActivityQuickAction> { activity } : new List<ActivityQuickAction>())
                .On("GetResourceFromQuickAction", a => "label of " + ((QuickAction)a[1]).Id);
        }

        /// <summary>
        /// The facade class is created by its full name and receives the services object.
        /// </summary>
        private static IQuickActionManager Facade(Fake<IQuickActionsServices> services) =>
            WebServices.Create<IQuickActionManager>("PrireNor.Web.Services.Rest.QuickActionsHandler.Facade.QuickActionsHandlerFacade", services.Object);

        [Fact]
        public void A_tasks_quick_actions_are_its_enabled_actions_with_their_rule_and_label()
        {
            var task = Guid.NewGuid();
            var actions = Facade(Services(true, task)).GetActionsByGuidTask(task);

            // The approve and plain actions remain in their stored order, which lets the asserts
            // index them.
            Assert.Equal(2, actions.Count);
            Assert.Equal(Rule, actions[0].GuidRule);
            Assert.Equal(new[] { "next" }, actions[0].Actions);
            // GuidAction carries the stored action's Id, and the label text echoes that Id.
            Assert.Equal("label of " + actions[0].GuidAction, actions[0].Label);
            // No rule reference: no rule; no action names: an empty list, not null.
            Assert.Null(actions[1].GuidRule);
            Assert.Empty(actions[1].Actions);
        }

        [Fact]
        public void A_task_without_flow_element_has_no_quick_actions()
        {
            // The lookup uses a different Guid from the one the services know, so the flow element
            // is null and the result is an empty list, not an error.
            Assert.Empty(Facade(Services(true, Guid.NewGuid())).GetActionsByGuidTask(Guid.NewGuid()));
        }

        [Fact]
        public void With_the_cache_on_a_tasks_actions_are_looked_up_once()
        {
            // Loads the settings the cache reads before the first request is made.
            WebServices.EnsureSettings();
            var task = Guid.NewGuid();
            var services = Services(false, task);
            var facade = Facade(services);

            var first = facade.GetActionsByGuidTask(task);
            var second = facade.GetActionsByGuidTask(task);

            // The second call returns the very same instance, not an equal copy.
            Assert.Same(first, second);
            // Only one flow element lookup is made across both calls, which shows the second
            // answer came from the cache.
            Assert.Equal(1, services.Calls.Count(c => c == "GetFlowElementCatalogFromGuidTask"));
        }
    }
}
