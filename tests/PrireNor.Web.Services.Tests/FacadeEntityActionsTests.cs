/*
 * Runs the real mapping manager and action manager over Fake metadata, stakeholder, engine, rule
 * and scope services. The mapping test feeds the entity handler facade an accumulated context and
 * reads back one xpath and key per mapped target. The action tests build EntityAction definitions
 * with Action, load them into an ActionManager with Actions, and filter them by tag, stakeholder
 * and process. The last test resolves a real executor factory from a SimpleInjector container
 * configured by the BL module. The class has no Collection attribute, so xUnit may run it in
 * parallel with the ServiceLocator tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Actions;
using Prirenor.Metadata.Interfaces;
using PrireNor.BL.Entity;
using PrireNor.Defs;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Rest.EntityActions;
using PrireNor.Web.Services.Rest.EntityHandler.Facade;
using PrireNor.WFES.ProcessEngine;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// An entity's actions. The entity facade maps the instances the user came through onto the
    /// entity an action works on; the action manager offers an entity's enabled actions by tag, to the
    /// user's stakeholders and in the case's process, and runs one by the executor of its kind.
    /// </summary>
    public class FacadeEntityActionsTests
    {
        /// <summary>
        /// Fresh random guids on each run stand for two entities, a process class and a
        /// stakeholder, so no fixed value can match them by chance.
        /// </summary>
        private static readonly Guid Customer = Guid.NewGuid(), Order = Guid.NewGuid(), Claims = Guid.NewGuid(), Manager = Guid.NewGuid();
        /// <summary>
        /// User 7 is the only user the stakeholder fake in Actions links to the Manager
        /// stakeholder.
        /// </summary>
        private readonly ICredential _user = new Fake<ICredential>().On("get_UserId", a => 7).Object;

        [Fact]
        public void The_accumulated_context_maps_to_the_context_xpath_and_to_each_attribute_relating_to_it()
        {
            // Order has two attributes related to Customer and one unrelated attribute; any other
            // parent has no attributes.
            var metadata = new Fake<IMetadataManager>().On("GetByParentId", a => (Guid)a[0] == Order ? new List<Attrib>
            {
                new Attrib { CatalogName = "Buyer", RelatedEntity = Customer },
                new Attrib { CatalogName = "Payer", RelatedEntity = Customer },
                new Attrib { CatalogName = "Amount" }
            } : new List<Attrib>());
            var mapping = WebServices.Create<IMappingManager>("PrireNor.Web.Services.Rest.EntityHandler.MappingManager", metadata.Object);
            var facade = FacadeSeams.Create<IEntityHandlerFacade>("PrireNor.Web.Services.Rest.EntityHandler.Facade.EntityHandlerFacade", mapping);
            var context = new AccumulatedContext();
            // The user came through Customer instance 15 and then Order instance 3.
            context.Context.Add(new Context { EntityGuid = Customer, SurrogateKey = new List<object> { 15L } });
            context.Context.Add(new Context { EntityGuid = Order, SurrogateKey = new List<object> { 3L } });

            var mapped = facade.GetMappedActions(_user, Order, context, "Request.Order", Guid.Empty, null);

            // Customer's key 15 maps onto every Order attribute related to Customer, giving
            // Request.Order.Buyer and Request.Order.Payer. Amount relates to nothing, so it maps
            // nowhere. Order's own key 3 maps to the context xpath itself, after the attributes.
            Assert.Equal(new[] { "Request.Order.Buyer 15", "Request.Order.Payer 15", "Request.Order 3" }, mapped.Select(m => m.Xpath + " " + m.SurrogateKey.Single()));
        }

        /// <summary>
        /// Builds an Update action that references a fresh process guid; it is shown only in the
        /// listed processes when the list is non-empty.
        /// </summary>
        private static EntityAction Action(string name, bool enabled, Guid[] stakeholders, Guid[] processes, params string[] tags) => new EntityAction
        {
            Id = Guid.NewGuid(), DisplayName = name, Enabled = enabled, Tags = tags,
            Action = new EntityActionType { Type = EnumEntityActionType.Update, Reference = Guid.NewGuid() },
            Who = new WhoEntityAction { Stakeholders = stakeholders.ToList() },
            When = new WhenEntityAction { ShowInProcesses = processes.Length > 0, Processes = processes.ToList() }
        };

        /// <summary>
        /// Metadata returns the whole list for any parent and looks each action up by id. Only case
        /// 40 resolves to the Claims process; any other case resolves to a random class. Executors
        /// default to an empty Fake when none is passed.
        /// </summary>
        private static IActionManager Actions(List<EntityAction> actions, IActionExecutorFactory executors = null)
        {
            var metadata = new Fake<IMetadataManager>()
                .On("GetByParentId", a => actions)
                .On("GetById", a => actions.Single(x => x.Id == (Guid)a[0]));
            var stakeholders = new Fake<IStakeHoldeManager>().On("GetStakeHolderAssociatedUser", a => (int)a[0] == 7
                ? new List<StakeholderAssociatedUser> { new StakeholderAssociatedUser(7, 20, 1, "Manager", Manager, Guid.NewGuid()) } : new List<StakeholderAssociatedUser>());
            var engine = new Fake<IProcessEngineManager>().On("GetGuidWfClass", a => (int)a[0] == 40 ? Claims : Guid.NewGuid());
            return WebServices.Create<IActionManager>("PrireNor.Web.Services.Rest.ActionHandler.ActionManager", metadata.Object,
                executors ?? new Fake<IActionExecutorFactory>().Object, stakeholders.Object, engine.Object,
                new Fake<Web.Interfaces.BusinessRules.IRuleManager>().Object, new Fake<IScopeManager>().Object);
        }

        /// <summary>
        /// Case 40 with no tag offers approve (Manager stakeholder, Claims process) and everyone,
        /// which has no restrictions. Disabled is never offered, and others needs a stakeholder
        /// user 7 lacks. Case 41's random process drops approve. The billing tag keeps only
        /// approve, because everyone has no tags.
        /// </summary>
        [Theory]
        [InlineData(40, null, "approve,everyone")]
        [InlineData(41, null, "everyone")]
        [InlineData(40, "billing", "approve")]
        public void An_entitys_actions_are_its_enabled_ones_for_the_users_stakeholders_in_the_cases_process_with_a_tag(int idCase, string tag, string offered)
        {
            var manager = Actions(new List<EntityAction>
            {
                Action("approve", true, new[] { Manager }, new[] { Claims }, "billing"),
                Action("everyone", true, new Guid[0], new Guid[0]),
                Action("disabled", false, new Guid[0], new Guid[0], "billing"),
                Action("others", true, new[] { Guid.NewGuid() }, new Guid[0], "billing")
            });

            var actions = manager.GetActions(Order, 3, _user, null, idCase, tag == null ? null : new List<string> { tag });

            Assert.Equal(offered, string.Join(",", actions.Select(a => a.DisplayName)));
        }

        // The executor of an Update action (122's, bound by its module) starts a case of the process
        // the action references, on the instance's scope, under the parent work item and its case.
        [Fact]
        public void An_action_starts_a_case_of_its_process_on_the_scope_under_the_parent_work_item()
        {
            var action = Action("approve", true, new Guid[0], new Guid[0]);
            object[] created = null;
            var engine = new Fake<IProcessEngineManager>()
                .On("GetIdWfClass", a => (Guid)a[0] == action.Action.Reference ? 12 : 0)
                .On("GetIdCaseByIdWorkItem", a => (long)a[0] == 77 ? 40 : 0)
                .On("CreateCaseWithParent", a => { created = a; return null; });
            var entityActions = new Fake<Prirenor.WFES.ProcessEngine.EntityActions.IEntityActionsFactory>()
                .On("GetInstance", a => new Prirenor.WFES.ProcessEngine.EntityActions.LaunchCreateCase(engine.Object));
            var scope = new Fake<IScopeable>().Object;
            // The engine and the actions factory are registered before the module configures the
            // container, so the IActionExecutorFactory resolved from it is built over these Fakes.
            using (var injector = new Prirenor.DependencyInjector.SimpleInjectorImplementation())
            {
                injector.RegisterInstance(engine.Object);
                injector.RegisterInstance(entityActions.Object);
                new PrireNor.BL.PrireNorBLModule().Configure(injector);

                // The parent work item arrives as the string "77" in the parameter dictionary.
                Actions(new List<EntityAction> { action }, injector.Resolve<IActionExecutorFactory>()).Execute(action.Id.Value, new Dictionary<string, string> { { "idParentWorkitem", "77" } }, _user, scope);
            }

            // CreateCaseWithParent receives class 12, the user, the scope, the parent case 40 and
            // the parsed work item 77 as a long, in that order.
            Assert.Equal(new object[] { 12, _user, scope, 40, 77L }, created);
        }
    }
}
