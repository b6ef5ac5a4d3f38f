/*
 * Runs organisation edge cases through the real classes, with fakes standing in for their stores
 * and services. Each fake is set up per method name with a lambda that reads from, or writes into,
 * the call's argument array. Some tests resolve managers from an injector filled with the
 * Prirenor.Organization default implementations, with fakes registered for the interfaces those
 * managers need. One test sets the shared service locator and must clear it again. Being in the
 * ServiceLocator xUnit collection keeps these tests from running in parallel with others in that
 * collection that touch the static locator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PrireNor.Defs.BL;
using PrireNor.Defs.Organization;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.Organization.SCIM;
using PrireNor.Organization.SCIM.Comparer;
using PrireNor.Organization.SCIM.Errors;
using PrireNor.Organization.SCIM.QueryFilters;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.Stakeholders;
using PrireNor.Organization.UserDelegate;
using PrireNor.Organization.UserSync;
using Prirenor.DA;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Persistence;
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Prirenor.Util.Rest.QueryFilter;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// Working hours by weekday, group exclusion, user sync costs and comparer, SCIM
    /// filters with two values, delegators and the stakeholder database switch, through the
    /// program's own classes.
    /// </summary>
    [Collection("ServiceLocator")]
    public class OrganizationEdgeCaseTests
    {
        // Two Monday rows with different validity ranges: a date in the second range gets the
        // second row's hours; a Tuesday with no row of its own gets no hours, not Monday's.
        [Fact]
        public void WorkingTimeUserData_TakesTheWeekdayRowWhoseRangeCoversTheDate()
        {
            // Both rows are for the same weekday and differ only in their validity ranges, January
            // to June and July to December.
            var collection = new CWorkingTimeUserDataCollection
            {
                Day(1, 2, new DateTime(2026, 1, 1), new DateTime(2026, 6, 30), "0900", "1700"),
                Day(2, 2, new DateTime(2026, 7, 1), new DateTime(2026, 12, 31), "0800", "1400")
            };

            // 14 December 2026 is a Monday inside the second range, so row 2 is expected; 15
            // December is the following Tuesday, for which no row exists.
            var monday = collection[new DateTime(2026, 12, 14)];
            var tuesday = collection[new DateTime(2026, 12, 15)];

            Assert.Equal(2, monday.Id);
            // A date with no matching row gives a data object with Id 0, not null and not the
            // nearest row.
            Assert.Equal(0, tuesday.Id);
        }

        // A user excluded by the group but matched by two of its include conditions is no member.
        [Fact]
        public void UserGroup_ExcludedUserMatchedTwiceIsNoMember()
        {
            var catalog = new Fake<IMetadataManager>().On("GetById", a => new UserGroup { Conditions = new List<Condition> { new Condition() } });
            // The cache fake always runs the loader delegate passed as the third argument and
            // never keeps anything, so every lookup reaches the fakes below.
            var cache = new Fake<ICacheManager>().On("Get", a => ((Delegate)a[2]).DynamicInvoke()).On("GetData", a => null).On("Add", a => null);
            // The boolean second argument picks the list: true returns users 3, 7 and 3 again, and
            // false returns 3. The forced-list call hands back its second argument unchanged.
            var data = new Fake<IUserGroupData>()
                .On("GetUserList", a => (bool)a[1] ? new List<int> { 3, 7, 3 } : new List<int> { 3 })
                .On("GetForcedUserList", a => a[1]);
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterDefaultInterfaceImplementations(typeof(Prirenor.Organization.IUserGroupManager).Assembly, "Prirenor.Organization");
                injector.RegisterInstance<IMetadataManager>(catalog.Object);
                injector.RegisterInstance<ICacheManager>(cache.Object);
                injector.RegisterInstance<IUserGroupData>(data.Object);

                // User 3 is in both lists and is dropped even though the true list names it twice,
                // which leaves only 7.
                Assert.Equal(new[] { 7 }, injector.Resolve<Prirenor.Organization.IUserGroupManager>().GetUsersIdsByGroupId(Guid.NewGuid()));
            }
        }

        // Costs sent with a fractional part keep it; a record without a user name compares as
        // another user instead of throwing.
        [Fact]
        public void UserSyncRecord_KeepsFractionalCostsAndComparesWithoutUserName()
        {
            // The costs arrive as JSON strings, and the overtime cost arrives under the key
            // overtiemCost; both must become floats with their fractions intact.
            var record = JsonConvert.DeserializeObject<UserSyncRecord>(@"{""domain"":""corp"",""userName"":""jdoe"",""normalCost"":""12.5"",""overtiemCost"":""7.25""}");
            var noName = JsonConvert.DeserializeObject<UserSyncRecord>(@"{""domain"":""corp""}");

            Assert.Equal(12.5f, record.NormalCost);
            Assert.Equal(7.25f, record.OvertimeCost);
            // The comparer must return false, not throw, when one record's user name is null.
            Assert.False(new UserSyncRecordComparer().Equals(noName, record));
        }

        // Two quoted values joined by "and" stay two values.
        [Fact]
        public void ScimGetUsers_FilterWithTwoQuotedValuesKeepsBoth()
        {
            ParametrizedSQL where = null;
            // The fake user manager keeps the where clause it is handed and returns no users.
            var manager = new Fake<IUserManager>().On("GetUsersForScim", args =>
            {
                where = (ParametrizedSQL)args[0];
                args[5] = 0;
                return new List<CUser>();
            });
            var factory = new Fake<IUserManagerFactory>().On("CreateUserManager", args => manager.Object);
            var catalog = new Fake<IMetadataManager>().On("GetAll", args => new List<UserProperty>());
            var settings = new Fake<IBLApplicationSettings>().On("GetAppSetting", args => args[1]);
            var service = new SCIMv2Service(factory.Object, catalog.Object, null, new SCIMErrors(), new SCIMUtil(catalog.Object),
                new AttributesRequest(), settings.Object, null, null);

            var response = service.GetUsers("emails eq \"jd@corp.example\" and name eq \"John Doe\"", null, 1, null, "userName", "ascending", null);

            Assert.Null(response.Error);
            // The space inside "John Doe" must not split that value, so exactly two parameters
            // reach the query, in filter order.
            Assert.Equal(new object[] { "jd@corp.example", "John Doe" }, where.NamesAndParameters.Select(p => p.Item2));
        }

        // A user with two delegators gets both.
        [Fact]
        public void GetDelegators_ReturnsEveryDelegator()
        {
            var delegation = new Fake<IUserDelegationManager>().On("GetUsersWhoDelegateToUser", a => new List<int> { 4, 9 });
            var injector = new SimpleInjectorImplementation();
            injector.RegisterInstance<IUserDelegationManager>(delegation.Object);
            // CUserManager is built without arguments, so the fake delegation manager can only
            // reach it through the global service locator.
            ServiceLocatorInstance.Instance.Injector = injector;
            try
            {
                Hashtable delegators = new CUserManager().getDelegators(2);

                // The delegators come back as hashtable keys, whose order is unspecified, hence
                // the sort.
                Assert.Equal(new[] { 4, 9 }, delegators.Keys.Cast<int>().OrderBy(k => k));
            }
            finally
            {
                // Clearing the locator in finally keeps the fake from leaking into later tests
                // even when an assertion fails.
                ServiceLocatorInstance.Instance.Injector = null;
                injector.Dispose();
            }
        }

        // Comparing against another database that has no stakeholder rules switches back to the
        // local one.
        [Fact]
        public void CompareMappingMetadata_RestoresTheLocalDatabaseWhenTheOtherHasNoRules()
        {
            var local = new CConfiguration();
            var current = new List<CConfiguration>();
            // GetDatabaseConfiguration always returns the local configuration, and every switch is
            // recorded so the last one can be checked.
            var provider = new Fake<IDataBaseConfigurationProvider>()
                .On("GetDatabaseConfiguration", a => local)
                .On("SetDatabaseConfiguration", a => { current.Add((CConfiguration)a[0]); return null; });
            var ext = new Fake<ICatalogExt>().On("GetAllStakeholdersMetadata", a => new List<StakeholderMigration>());
            var helper = new StakeholderHelper(new Fake<IStakeHoldeManager>().Object, new Fake<IUserManager>().Object, new Fake<IUserPropertyManager>().Object,
                provider.Object, ext.Object, new Fake<IKeyGenerator>().Object);

            // The other database's metadata reader returns no stakeholder rules, so the comparison
            // is false.
            Assert.False(helper.CompareMappingMetadata("{\"timestamp\":1}", new CConfiguration()));
            // Assert.Same demands the very configuration object read before the comparison, not
            // merely an equal one.
            Assert.Same(local, current.Last());
        }

        /// <summary>
        /// Only the id, weekday, validity range and first pair of times matter to these tests; the
        /// remaining text fields are left empty.
        /// </summary>
        private static CWorkingTimeData Day(int id, int weekDay, DateTime from, DateTime to, string fromTime, string toTime)
        {
            return new CWorkingTimeData(id, weekDay, true, from, to, fromTime, toTime, string.Empty, string.Empty, string.Empty, string.Empty,
                string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }
}
