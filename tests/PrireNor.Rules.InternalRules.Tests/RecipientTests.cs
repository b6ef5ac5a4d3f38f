/*
 * Runs the built-in assignation rules on hand-built work items and checks which user ids they
 * return. The static constructor seeds the global user cache with the bosses and the working user,
 * and registers fakes plus a metadata manager whose catalog answers Load from system rules
 * deserialized from embedded JSON; the cache fake simply runs its loader. WorkItem builds a
 * process created by user 30 and a work item holding the given assignees, and Recipients wraps the
 * guid of a named system rule in CAssignationRule and runs it. One test runs the rule manager in a
 * separate AppDomain and hands the result back as a string.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using Prirenor.Catalog.Client.CatalogQL.Serialization;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata.Resources;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using PrireNor.WFES;
using PrireNor.WFES.Messaging;
using Xunit;

namespace PrireNor.Rules.InternalRules.Tests
{
    /// <summary>
    /// The recipients of a task: the work flow runs the assignation rule with the work item
    /// (CAPIWorkItem over the 017 work item and case). The users come from 101's user cache, the
    /// step before the database; the system rule guids come from SystemRuleManager's table, and the
    /// catalog (114's metadata manager) answers with 099's system metadata, where the same rules stand.
    /// </summary>
    public class RecipientTests
    {
        // Assignees 10 and 20; 10 has no boss, 20's boss is 21, whose boss is 22. The case creator is 30.
        private static readonly CUser Assignee10 = User(10, 0);
        /// <summary>
        /// Static field initializers run before the static constructor's body, in order, so both
        /// assignees exist when the constructor runs; they are not put in the cache.
        /// </summary>
        private static readonly CUser Assignee20 = User(20, 21);

        /// <summary>
        /// Runs once per AppDomain, before the first use of the class, including inside the domain
        /// created by the rule manager test.
        /// </summary>
        static RecipientTests()
        {
            // Caches 21 and 22 (the bosses of 20) and 40 (the working user) under "USR" with the
            // id as a string key; 10, 20 and 30 come inside the work item and process.
            foreach (var user in new[] { User(21, 22), User(22, 0), User(40, 0) })
            {
                CCacheManager.GlobalCache.Add("USR", user.Id.ToString(), user);
            }

            // One injector for the whole class, set as the global locator's; fakes answer only for
            // the services the rules reach.
            var injector = new SimpleInjectorImplementation();
            injector.RegisterInstance<IUserDelegationManager>(new Fake<IUserDelegationManager>().Object);
            injector.RegisterInstance<ISystemMessagesService>(new Fake<ISystemMessagesService>().Object);
            injector.RegisterInstance<IScopeManager>(new Fake<IScopeManager>().Object);
            // The catalog server's store holds the system objects its loader reads from 099's resources.
            var systemRules = new JsonQueryResultDeserializer().Deserialize(Encoding.UTF8.GetString(SystemMetadataResources.BR_Rule));
            // Load answers the system object whose Id equals its second argument when that is a
            // Guid, and null otherwise.
            var catalog = new Fake<ICatalogQLClientServices>().On("Load", a => systemRules.FirstOrDefault(o => a[1] is Guid id && o.Id == id));
            injector.RegisterInstance<IMetadataManager>(new MetadataManager(catalog.Object, new MetadataSerializer()));
            // Get's third argument is the loader delegate, run with DynamicInvoke, so nothing is
            // cached between calls.
            injector.RegisterInstance<ICacheManager>(new Fake<ICacheManager>().On("Get", a => ((Delegate)a[2]).DynamicInvoke()).Object);
            ServiceLocatorInstance.Instance.Injector = injector;
        }

        /// <summary>
        /// The ninth argument is the boss id; 0 stands for no boss, as the assignee chain at the
        /// top of the class uses it.
        /// </summary>
        private static CUser User(int id, int bossId)
        {
            return new CUser(id, "User " + id, "user" + id, "domain", "", 0, 0, true, bossId, true, false);
        }

        /// <summary>
        /// Names are given without the prefix: "Radicator" looks up "AssignationRadicator".
        /// </summary>
        private static Guid RuleGuid(string name) => SystemRuleManager.Get("Assignation" + name).RuleGuid;

        /// <summary>
        /// workingUserId goes into the credential and defaults to 0.
        /// </summary>
        private static CAPIWorkItem WorkItem(ArrayList assignees, int workingUserId = 0)
        {
            var credential = new CCredential(workingUserId, Guid.Empty, "worker", "Worker", 0, "", "", new ArrayList(), new ArrayList(), 0, "", 0, 0, "", true);
            var process = new CProcess(1, DateTime.Now, DateTime.Now, default(EPriority), default(ESeverity), 1, 30, 1, default(EProcessState),
                0, 0, 0, "R-1", default(ESubProcessType), credential, DateTime.Now, false, 0, "", 0m, false, 0, null, Guid.NewGuid().ToString());
            // The creator, 30, is the user the radicator rule is expected to name.
            process.Creator = User(30, 0);
            // The work item is in the Assigned state and carries the assignees as its last
            // argument.
            var workItem = new CWorkItem(1, Guid.NewGuid(), DateTime.Now, 0, DateTime.Now, EWorkItemState.Assigned, 0, null, process,
                0, 0, 0, 0, null, 0, DateTime.Now, true, null, false, 0, assignees);
            return new CAPIWorkItem(workItem, process);
        }

        /// <summary>
        /// Answers what processRule returns: an ArrayList of user ids in the cases below.
        /// </summary>
        private static object Recipients(string ruleName, CAPIWorkItem workItem)
        {
            // The rule name fills both name arguments, and the guid comes from the system table.
            var rule = new CAssignationRule((Guid?)RuleGuid(ruleName), ruleName, ruleName, "", "");
            return rule.processRule(new object[] { workItem, null });
        }

        [Fact]
        public void RuleManagerRunsTheBuiltInRuleItLooksUpByGuid()
        {
            // 081 loads PrireNor.Rules.InternalRules.dll from the application's folder (as a program's, it ends in a separator).
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(CAssignationRule).Assembly.Location) + Path.DirectorySeparatorChar };
            // The domain's base is the rules assembly's folder, so the rule manager can find its
            // assembly there.
            var domain = AppDomain.CreateDomain("Recipients", null, setup);
            try
            {
                // The callback is static, so it runs entirely inside the new domain, where the
                // static constructor runs again and sets up its own cache and locator.
                domain.DoCallBack(RadicatorThroughTheRuleManager);

                // The result crosses domains as a plain string set with SetData, so no rule object
                // has to be marshalled back.
                Assert.Equal("CAssignationRule AssignationRadicator: 30", domain.GetData("Recipients"));
            }
            finally
            {
                // Unloading in finally keeps a failed assertion from leaving the domain loaded.
                AppDomain.Unload(domain);
            }
        }

        private static void RadicatorThroughTheRuleManager()
        {
            // The built-in rule is found by guid through the rule manager, not built directly as
            // in Recipients.
            IRule rule = CRuleManager.getRule(SystemRule.RADICATOR_GUID);
            var recipients = (ArrayList)rule?.processRule(new object[] { WorkItem(new ArrayList { Assignee10 }), null });
            // Every access is null-conditional, so a missing rule sets a short string that fails
            // the assertion instead of throwing inside the other domain.
            AppDomain.CurrentDomain.SetData("Recipients", rule?.GetType().Name + " " + rule?.Name + ": " + string.Join(",", recipients?.ToArray() ?? new object[0]));
        }

        [Fact]
        public void EveryBuiltInRuleStandsInTheCatalogUnderItsTableGuid()
        {
            // Names mapped to ids for both rules and rule families; ToDictionary throws if a name
            // appears twice.
            var system = new JsonQueryResultDeserializer().Deserialize(Encoding.UTF8.GetString(SystemMetadataResources.BR_Rule))
                .Concat(new JsonQueryResultDeserializer().Deserialize(Encoding.UTF8.GetString(SystemMetadataResources.BR_RuleFamily)))
                .ToDictionary(o => o.Name, o => o.Id);
            // Range(2, 9) yields 2 to 10, so levels 2 to 10 are added to the six named rules,
            // fifteen names in all.
            var names = new[] { "True", "False", "AssignationCurrentAssignee", "AssignationCurrentAssigneeBoss", "AssignationRadicator", "DefaultPrirenorFamily" }
                .Concat(Enumerable.Range(2, 9).Select(level => "AssignationCurrentAssigneeBoss_Level" + level)).ToList();

            // Both sides are sorted, so only the set of names must match, not the order in the
            // resources.
            Assert.Equal(names.OrderBy(n => n), system.Keys.OrderBy(n => n));
            Assert.All(names, name => Assert.Equal(SystemRuleManager.Get(name).RuleGuid, system[name]));
            Assert.Equal(SystemRuleManager.GetGuidDefaultFamily(), system["DefaultPrirenorFamily"]);
            // Fails when IsSystemRuleAssignation disagrees with the "Assignation" prefix for any
            // name.
            Assert.DoesNotContain(names, name => SystemRuleManager.IsSystemRuleAssignation(system[name]) != name.StartsWith("Assignation"));
            // 081 answers the render flags' and transitions' True/False guids with its own rules.
            Assert.Equal("True", CRuleManager.getRule(SystemRule.TRUE_GUID).Name);
            Assert.Equal("False", CRuleManager.getRule(SystemRule.FALSE_GUID).Name);
        }

        [Theory]
        [InlineData("CurrentAssignee", "10,20")]
        [InlineData("CurrentAssigneeBoss", "21")]
        [InlineData("CurrentAssigneeBoss_Level2", "22")]
        [InlineData("Radicator", "30")]
        public void WorkItemRecipientsFollowTheSystemRule(string ruleName, string expected)
        {
            // Traces: CurrentAssignee gives 10 and 20; CurrentAssigneeBoss skips 10, who has no
            // boss, and gives 21; Level2 goes one step further to 22; Radicator gives the creator
            // 30.
            var recipients = Recipients(ruleName, WorkItem(new ArrayList { Assignee10, Assignee20 }));

            Assert.Equal(expected, string.Join(",", ((ArrayList)recipients).ToArray()));
        }

        [Fact]
        public void BossBeyondTheChainGivesNoRecipient()
        {
            // 20 -> 21 -> 22 -> none: level 3 reaches no one, so nobody is named.
            Assert.Empty((ArrayList)Recipients("CurrentAssigneeBoss_Level3", WorkItem(new ArrayList { Assignee10, Assignee20 })));
        }

        [Fact]
        public void WorkItemWithoutAssigneesUsesTheWorkingUser()
        {
            // No assignees, so the working user 40 from the credential is the only recipient.
            Assert.Equal(new object[] { 40 }, ((ArrayList)Recipients("CurrentAssignee", WorkItem(new ArrayList(), 40))).ToArray());
        }

        [Fact]
        public void RuleGuidOfNoSystemRuleGivesAnEmptyList()
        {
            // A random guid is in no system table, and the rule answers an empty list rather than
            // throwing.
            var rule = new CAssignationRule((Guid?)Guid.NewGuid(), "Other", "Other", "", "");

            Assert.Empty((ArrayList)rule.processRule(new object[] { WorkItem(new ArrayList { Assignee10 }), null }));
        }
    }
}
