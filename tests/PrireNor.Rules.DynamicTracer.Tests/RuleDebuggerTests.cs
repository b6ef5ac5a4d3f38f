/*
 * Checks the rule debugger's services against an in-memory metadata catalog. Each test gets a new
 * instance: the constructor configures a fresh injector with the tracer module, registers the
 * test's Catalog and a pass-through cache, and makes that injector the global service locator's.
 * Tests add metadata objects with Add, which links each to a parent id, then query
 * DynamicTracerRuleServices built directly over the same catalog. Because xUnit creates the class
 * for every test, no catalog item outlives its test, and Dispose releases the injector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Authentication.OAuth2;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using Prirenor.Metadata.ProcessEngine.Applications;
using PrireNor.Rules.DynamicTracer;
using PrireNor.Rules.DynamicTracer.Facade;
using PrireNor.Rules.DynamicTracer.Services;
using Xunit;

namespace PrireNor.Rules.DynamicTracer.Tests
{
    /// <summary>
    /// The rule debugger's configuration check and the catalog browsing that runs without an
    /// OAuth2 server (metadata comes from an in-memory catalog).
    /// </summary>
    public class RuleDebuggerTests : IDisposable
    {
        /// <summary>
        /// The id the configuration check looks for. HasOAuthKeys is expected to be true only when
        /// an OAuth2ServerApplication with exactly this id is in the catalog.
        /// </summary>
        private static readonly Guid DebuggerOAuth2App = new Guid("4a3b6c4a-e5c5-47a1-8db1-15f92882b5ff");
        /// <summary>
        /// Disposed in Dispose, once per test.
        /// </summary>
        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        /// <summary>
        /// Shared by the injector registration and Services, so the locator and the services see
        /// the same objects.
        /// </summary>
        private readonly Catalog _catalog = new Catalog();

        /// <summary>
        /// The module's registrations are done first, then the catalog and cache are registered as
        /// instances on the same injector.
        /// </summary>
        public RuleDebuggerTests()
        {
            new RulesDynamicTracerModule().Configure(_injector);
            _injector.RegisterInstance<IMetadataManager>(_catalog);
            _injector.RegisterInstance<ICacheManager>(new NoCache());
            // The locator instance is global, so each test's constructor replaces the injector the
            // previous test set.
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            _injector.Dispose();
        }

        /// <summary>
        /// A new services object on every access, built over the same catalog and a non-caching
        /// cache, so each query reads the catalog's current items.
        /// </summary>
        private DynamicTracerRuleServices Services => new DynamicTracerRuleServices(null, _catalog, new NoCache());

        /// <summary>
        /// Keeps an id already set (such as DebuggerOAuth2App) and otherwise assigns a new one. The
        /// parent replaces any ParentId on the item; with none the item is top level and matches
        /// GetByParentId(null). The item is returned so its Id can serve as a parent.
        /// </summary>
        private T Add<T>(T item, Guid? parent = null) where T : MetadataObjectAdapter
        {
            // Id is nullable, which is why callers read Id.Value after Add.
            item.Id = item.Id ?? Guid.NewGuid();
            item.ParentId = parent;
            _catalog.Items.Add(item);
            return item;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheDebuggerIsConfiguredOnlyWhenItsOAuth2ApplicationIsRegistered(bool registered)
        {
            // In the false row an application still exists, only under a random id, so the check
            // must look at the id and not just at any application.
            Add(new OAuth2ServerApplication { Id = registered ? DebuggerOAuth2App : Guid.NewGuid() });

            Assert.Equal(registered, DRTConfigurationHandlerServicesLocator.Service.HasOAuthKeys());
        }

        [Theory]
        [InlineData(null, "Claims,Loans,Loans review")]
        [InlineData("Loans", "Loans,Loans review")]
        [InlineData("loans", "")]
        public void ProcessesOfEveryApplicationAreListedByNameAndFiltered(string filter, string expected)
        {
            // Two top-level applications; the process classes are spread over both, and the
            // listing must gather them.
            var sales = Add(new Application());
            var care = Add(new Application());
            Add(new ProcessClassCatalog { CatalogName = "Loans review" }, sales.Id);
            Add(new ProcessClassCatalog { CatalogName = "Loans" }, sales.Id);
            Add(new ProcessClassCatalog { CatalogName = "Claims" }, care.Id);

            // Expected results: no filter lists all three, sorted by name across both
            // applications; "Loans" keeps both names starting with it; "loans" finds none, so
            // matching is case-sensitive.
            var processes = Services.GetProcess(filter);

            Assert.Equal(expected, string.Join(",", processes.Select(p => p.DisplayName)));
            // Every listed process comes back with Disabled set.
            Assert.All(processes, p => Assert.True(p.Disabled));
        }

        [Fact]
        public void OnlyTheTasksOfTheProcessVersionsAreListedByName()
        {
            var processClass = Add(new ProcessClassCatalog { CatalogName = "Loans" });
            // Two versions of one process class with the same name; tasks of both must be
            // gathered.
            var version1 = Add(new ProcessCatalog { CatalogName = "Loans" }, processClass.Id);
            var version2 = Add(new ProcessCatalog { CatalogName = "Loans" }, processClass.Id);
            Add(new FlowElementCatalog { DisplayName = "Review", ElementType = Prirenor.Metadata.Process.ElementType.Task }, version1.Id);
            // An element type other than Task, which must not be listed.
            Add(new FlowElementCatalog { DisplayName = "Gateway", ElementType = (Prirenor.Metadata.Process.ElementType)1 }, version1.Id);
            Add(new FlowElementCatalog { DisplayName = "Approve", ElementType = Prirenor.Metadata.Process.ElementType.Task }, version2.Id);

            // Expected "Approve" then "Review", sorted by task name, though they were added in the
            // reverse order.
            var tasks = Services.GetTaskByProcess(processClass.Id.Value);

            Assert.Equal(new[] { "Approve", "Review" }, tasks.Select(t => t.TaskName));
            // The filter is matched against the process name, not the task names.
            Assert.Empty(Services.GetTaskByProcess(processClass.Id.Value, "Review"));
        }

        [Fact]
        public void OnlyScriptRulesOfTheTaskEventAreOfferedAndMissingRulesAreSkipped()
        {
            var task = Guid.NewGuid();
            var booleanRule = Add(new Rule { CatalogName = "check", RuleCategory = (RuleCategory)1 });
            var scriptRule = Add(new Rule { CatalogName = "render", RuleCategory = RuleCategory.Script, Content = "var a = 1;" });
            // A script rule on another event of the task: offering it would run the code injection.
            Add(new TaskEvent { EventType = EventType.OnRender, Actions = new List<EventAction> { new EventAction { Type = ActionType.Rule, Reference = scriptRule.Id.Value } } }, task);
            // The OnLoad event references a non-script rule and a Guid that no catalog item has,
            // so the result is expected to be empty and no exception is expected from the missing
            // rule.
            Add(new TaskEvent
            {
                EventType = EventType.OnLoad,
                Actions = new List<EventAction>
                {
                    new EventAction { Type = ActionType.Rule, Reference = booleanRule.Id.Value },
                    new EventAction { Type = ActionType.Rule, Reference = Guid.NewGuid() }
                }
            }, task);

            // The only script rule is on OnRender, so none is offered for OnLoad.
            Assert.Empty(Services.GetRulesByTaskAndEvent(task, EventType.OnLoad));
            // OnValidate has no event on the task at all, which must also give an empty list
            // rather than fail.
            Assert.Empty(Services.GetRulesByTaskAndEvent(task, EventType.OnValidate));
        }

        [Fact]
        public void AScriptRuleIsOfferedWithTheInterruptionPointsOfItsStatements()
        {
            // The content is split by CRLF into four parts and contains a placeholder in angle
            // brackets.
            var rule = Add(new Rule { CatalogName = "render", RuleCategory = RuleCategory.Script, SerializerInformation = new SerializerInformation(), Content = "var a = <Client.Age>;\r\nif (a > 0) {\r\n    a = a + 1\r\n}" });

            var offered = Services.GetRulesByGuid(rule.Id.Value);

            // The points come as a comma-separated string, and Code must be the rule's content
            // unchanged.
            Assert.Equal("1,2", offered.InterruptionPoints);
            Assert.Equal(rule.Content, offered.Code);
        }

        [Fact]
        public void AnUnknownRuleGivesAnEmptyRuleNotNull()
        {
            // A Guid no item has: the services answer an empty rule object, not null.
            var rule = Services.GetRulesByGuid(Guid.NewGuid());

            Assert.NotNull(rule);
            Assert.Null(rule.Code);
        }

        /// <summary>
        /// Get always runs the loader, GetData answers the type's default, and Add and Remove do
        /// nothing, so every query reaches the catalog.
        /// </summary>
        private class NoCache : ICacheManager
        {
            /// <summary>
            /// Nothing is stored, so a second Get with the same key loads again.
            /// </summary>
            public T Get<T>(string cachePrefix, string key, Func<T> loader) => loader();
            /// <summary>
            /// Reference types answer null, so a cached-first lookup always misses.
            /// </summary>
            public T GetData<T>(string cachePrefix, string key) => default(T);
            public void Add(string cachePrefix, string key, object value) { }
            public void Remove(string cachePrefix, string key) { }
        }

        /// <summary>
        /// An in-memory metadata catalog: objects by id, by parent and by type.
        /// </summary>
        private class Catalog : IMetadataManager
        {
            /// <summary>
            /// Insertion order is the order every query sees before any sorting by the services.
            /// </summary>
            public readonly List<MetadataObjectAdapter> Items = new List<MetadataObjectAdapter>();

            /// <summary>
            /// OfType filters by type first, so an id that belongs to an object of another type
            /// gives null. loadType is ignored.
            /// </summary>
            public T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter => Items.OfType<T>().FirstOrDefault(i => i.Id == id);
            public T GetById<T>(Guid id) where T : MetadataObjectAdapter => GetById<T>(id, LoadType.FullLoad);
            public bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter => GetById<T>(id) != null;
            /// <summary>
            /// Compares nullable Guids, so a null parentId matches exactly the top-level items.
            /// </summary>
            public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : MetadataObjectAdapter => Items.OfType<T>().Where(i => i.ParentId == parentId).ToList();
            /// <summary>
            /// The name must match exactly (ordinal, case-sensitive), together with the parent.
            /// </summary>
            public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter => Items.OfType<T>().FirstOrDefault(i => i.CatalogName == name && i.ParentId == parentId);
            public List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter => Items.OfType<T>().ToList();
            /// <summary>
            /// Save appends without checking the id, so a second save of the same id leaves two
            /// items and GetById answers the first.
            /// </summary>
            public void Save(MetadataObjectAdapter metadataObject) => Items.Add(metadataObject);
            /// <summary>
            /// Removes every item with the id; checkReferences is ignored.
            /// </summary>
            public void Delete(Guid id, bool checkReferences) => Items.RemoveAll(i => i.Id == id);
            /// <summary>
            /// The change-set calls do nothing, so a rollback leaves every saved item in place.
            /// </summary>
            public void BeginChangeSet() { }
            public void CommitChangeSet() { }
            public void RollbackChangeSet() { }
        }
    }
}
