/*
 * Tests the LDAP manager, the service's result keying, the licence manager and the string
 * accumulator with hand-written fakes. Only the licence test puts an injector into the service
 * locator, and it clears it afterwards. NewManager puts the given environments into one
 * LdapConfiguration served by a fake metadata manager, and a fake info manager supplies the
 * current environment type. The fake directory service records what the manager passes to each
 * step. NewService builds a real LDAPService whose live dependency is a fake event log that
 * collects warnings and asserts that each entry is one. User and Configuration build users and
 * configurations whose attribute names match each other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;
using Prirenor.LDAP;
using Prirenor.LDAP.Services;
using Prirenor.LDAPConnection.Entities.VO;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.LDAP;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;
using PrireNor.LDAP;
using Xunit;

namespace PrireNor.LDAP.Tests
{
    /// <summary>
    /// LDAP directory services: the merge as the scheduler starts it (ILDAPManager.Merge over
    /// the stored configuration of the current environment), the directory results it keys by
    /// user and domain, the licence counter that limits enabling and creating users, and the
    /// batching of the enable/disable updates. The directory and the database are faked: no
    /// server is reached.
    /// </summary>
    [Collection("LDAP")]
    public class LdapTests
    {
        // LDAP merge. The configuration of the current environment is read through the
        // metadata cache; users are read, keyed and synchronised with the users stored, while the
        // sync-running flag is set; Defaults left null are made empty; statuses are not touched
        // unless ValidateDisabledUsersLDAP is "true".
        [Fact]
        public void Merge_ReadsUsersOfTheCurrentEnvironmentAndSynchronisesThem()
        {
            // Production starts with null Defaults so the test can see the merge fill them in. The
            // test environment has a different URL and must not be chosen.
            var production = new LdapEnvironment { Environment = EnvironmentType.PRODUCTION, Url = "LDAP://dc.example/DC=example", Defaults = null };
            var test = new LdapEnvironment { Environment = EnvironmentType.TEST, Url = "LDAP://other" };
            var service = new FakeLdapService();
            var users = new FakeUserServices();
            var events = new FakeEventLog();
            // The current environment is production, so the manager must pick the first
            // environment out of the two.
            var manager = NewManager(EnvironmentType.PRODUCTION, service, users, events, production, test);

            manager.Merge();

            Assert.Same(production, service.SynchronizedWith);
            Assert.NotNull(production.Defaults);
            // The fake returns its own SearchResults from GetUserSearchResults, so identity here
            // proves the keyed results were passed on to the sync step.
            Assert.Same(service.SearchResults, service.SynchronizedResults);
            Assert.Same(users.View, service.SynchronizedView);
            // 7 comes from FakeUserServices.GetIdEntityUser.
            Assert.Equal(7, service.SynchronizedIdEntity);
            // The info manager returns null for every key except the environment type, so the
            // enable and disable steps must not run.
            Assert.False(service.StatusesChanged);
            // The flag is sampled inside SynchronizeUsers, while the sync is running, and checked
            // as cleared once Merge returns.
            Assert.True(service.SyncFlagWasSet);
            Assert.Null(CCacheManager.GlobalCache.GetData("LDAP_SYNCHRONIZATION_RUNNING", "LDAP_SYNCHRONIZATION_RUNNING"));
            Assert.Empty(events.Warnings);
        }

        // A path that is missing or not LDAP stops the merge before the directory is read, with
        // a warning in the event log.
        [Theory]
        [InlineData(null, "no LDAP path defined")]
        [InlineData("", "no LDAP path defined")]
        [InlineData("http://dc.example", "Invalid protocol in LDAP Path")]
        public void Merge_WithoutAnLdapPath_StopsWithAWarning(string url, string message)
        {
            var service = new FakeLdapService();
            var events = new FakeEventLog();
            var manager = NewManager(EnvironmentType.PRODUCTION, service, new FakeUserServices(), events,
                new LdapEnvironment { Environment = EnvironmentType.PRODUCTION, Url = url });

            manager.Merge();

            // ReadFrom stays null only if GetUsers was never called.
            Assert.Null(service.ReadFrom);
            Assert.Contains(message, Assert.Single(events.Warnings));
        }

        // The domain of a directory user: the configured domain first, else the mapped "domain"
        // attribute ("DOM\user" gives DOM, "user@corp.com" gives corp.com), else the default.
        [Theory]
        [InlineData("fixed", "CORP\\jdoe", "dflt", "jdoe|fixed")]
        [InlineData("", "CORP\\jdoe", "dflt", "jdoe|CORP")]
        [InlineData(null, "jdoe@corp.example", "dflt", "jdoe|corp.example")]
        [InlineData("", null, "dflt", "jdoe|dflt")]
        public void GetUserSearchResults_KeysUsersByNameAndDomain(string domain, string domainAttribute, string defaultDomain, string key)
        {
            // The domain attribute is mapped only when the case supplies one. With nothing
            // configured and nothing mapped, the key falls back to the default domain.
            var configuration = Configuration(domain, domainAttribute != null);
            configuration.Defaults["domain"] = defaultDomain;
            // The account is given as "JDoe", yet every key expects "jdoe", so the user part of
            // the key is lower-cased. A domain read from the attribute keeps its case, as in CORP.
            var user = User("JDoe", domainAttribute);

            var results = NewService(new FakeEventLog()).GetUserSearchResults(new List<ILDAPUser> { user }, configuration);

            var entry = Assert.Single(results);
            Assert.Equal(key, entry.Key);
            Assert.Same(user, entry.Value);
        }

        // A later entry of the same user and domain replaces the earlier one; users whose domain
        // cannot be found are left out and reported together; an entry without the account
        // attribute stops the reading with an error, keeping the users read before it.
        [Fact]
        public void GetUserSearchResults_ReplacesDuplicatesAndLeavesOutUsersWithoutDomain()
        {
            var events = new FakeEventLog();
            var configuration = Configuration(null, true);
            var first = User("ann", "corp\\ann");
            var second = User("ANN", "corp\\ann");
            var service = NewService(events);

            // Order matters: second has the same key as first ("ANN" lower-cased), so it replaces
            // first. bob and cy have no domain and no default is set, so both are left out.
            var results = service.GetUserSearchResults(new List<ILDAPUser> { first, User("bob", null), second, User("cy", null) }, configuration);

            var kept = Assert.Single(results);
            Assert.Equal("ann|corp", kept.Key);
            Assert.Same(second, kept.Value);
            // The warning prefix "LDAP Sync:\t" is cut off before comparing; the affected accounts
            // are listed one per line, in input order.
            Assert.Equal("Found 2 users with no domain and no default domain was configured for the project, users won't be synchronized. Affected users are:\n\nbob\ncy",
                Assert.Single(events.Warnings).Substring("LDAP Sync:\t".Length));

            events.Warnings.Clear();
            // The bare LDAPUser has no sAMAccountName, so reading stops there. ann, read before
            // it, is kept; dan, after it, is never reached.
            var stopped = service.GetUserSearchResults(new List<ILDAPUser> { first, new LDAPUser(), User("dan", "corp\\dan") }, configuration);

            Assert.Equal(new[] { "ann|corp" }, stopped.Keys);
            Assert.Contains("Invalid user account identifier: 'sAMAccountName'", Assert.Single(events.Warnings));
        }

        // Licences for new or re-enabled users: a limited group grants its seats one at a time
        // and then refuses; Refresh reads the runtime again; an unlimited group always grants.
        [Fact]
        public void LicenseManager_GrantsTheAvailableSeatsOnlyUntilRefreshed()
        {
            // A limited group with 2 seats: the first two requests are granted and the rest
            // refused.
            var runtime = new FakeLicensingRuntime { Group = new Seats(false, 2) };
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterInstance<ILicensingRuntime>(runtime);
                // LDAPLicenseManager is built with no arguments and obtains the runtime through
                // the service locator. The injector is removed in finally so no other test sees
                // this fake.
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    var licenses = new LDAPLicenseManager();
                    Assert.True(licenses.TryLicensingUser());
                    Assert.True(licenses.TryLicensingUser());
                    Assert.False(licenses.TryLicensingUser());
                    Assert.False(licenses.TryLicensingUser());

                    // Changing the group has no effect until Refresh reads the runtime again;
                    // after that, 1 seat means one grant.
                    runtime.Group = new Seats(false, 1);
                    licenses.Refresh();
                    Assert.True(licenses.TryLicensingUser());
                    Assert.False(licenses.TryLicensingUser());

                    // An unlimited group grants every request, whatever its seat count.
                    runtime.Group = new Seats(true, 0);
                    licenses.Refresh();
                    Assert.True(licenses.TryLicensingUser());
                    Assert.True(licenses.TryLicensingUser());
                }
                finally
                {
                    ServiceLocatorInstance.Instance.Injector = null;
                }
            }
        }

        // The ids of the users to enable or disable go out in "(1,2,3)" lists, a new list once the
        // text passes the limit; the last partial list goes out on FinalExecute, and nothing when
        // no id is left.
        [Fact]
        public void StringAccumulator_SendsTheIdsInBoundedLists()
        {
            var sent = new List<string>();
            // Separator ",", limit 6, wrapped in "(" and ")". Trace: "1", then "1,22", then
            // "1,22,333", which passes 6, so that list is sent including "333". "4,5" stays under
            // the limit and waits for FinalExecute.
            var accumulator = new StringAccumulator(",", 6, "(", ")", text => sent.Add(text));

            foreach (var id in new[] { "1", "22", "333", "4", "5" })
            {
                accumulator.AccumulateAndExecute(id);
            }
            accumulator.FinalExecute();
            // A second FinalExecute with no pending id sends nothing, so exactly two lists are
            // expected.
            accumulator.FinalExecute();

            Assert.Equal(new[] { "(1,22,333)", "(4,5)" }, sent);
        }

        /// <summary>
        /// Claims map fullName to displayName, and map domain to userPrincipalName only when
        /// mapDomain is set. Defaults already exists after construction, since callers write into
        /// it.
        /// </summary>
        private static LdapEnvironment Configuration(string domain, bool mapDomain)
        {
            var configuration = new LdapEnvironment { Domain = domain, UserAccountProperty = "sAMAccountName" };
            configuration.Claims["fullName"] = "displayName";
            if (mapDomain)
            {
                configuration.Claims["domain"] = "userPrincipalName";
            }
            return configuration;
        }

        /// <summary>
        /// The account goes under sAMAccountName, the UserAccountProperty set by Configuration. The
        /// domain goes under userPrincipalName, the attribute Configuration maps for domain.
        /// </summary>
        private static LDAPUser User(string account, string domain)
        {
            var user = new LDAPUser();
            user.AddAttribute("sAMAccountName", new List<string> { account });
            if (domain != null)
            {
                user.AddAttribute("userPrincipalName", new List<string> { domain });
            }
            return user;
        }

        /// <summary>
        /// The tests call only GetUserSearchResults on this service; its other dependencies are
        /// passed as null.
        /// </summary>
        private static LDAPService NewService(FakeEventLog events)
        {
            return new LDAPService(events, null, new FakeUserServices(), null, null);
        }

        /// <summary>
        /// All environments go into one configuration, and the fake metadata manager returns that
        /// configuration for LdapConfiguration.
        /// </summary>
        private static LDAPManager NewManager(EnvironmentType current, FakeLdapService service, FakeUserServices users, FakeEventLog events, params LdapEnvironment[] environments)
        {
            var configuration = new LdapConfiguration();
            configuration.Environments.AddRange(environments);
            return new LDAPManager(new FakeMetadataManager(configuration), new FakeCacheManager(), new FakeInfoManager(current), events, service, users);
        }

        /// <summary>
        /// Records what the manager passes to each step. GetUsers returns an empty list, and
        /// GetUserSearchResults ignores its input and returns SearchResults, so tests can compare
        /// objects by identity.
        /// </summary>
        private sealed class FakeLdapService : ILDAPService
        {
            public LdapEnvironment ReadFrom, SynchronizedWith;
            public Dictionary<string, ILDAPUser> SearchResults = new Dictionary<string, ILDAPUser>(), SynchronizedResults;
            public DataView SynchronizedView;
            public int SynchronizedIdEntity;
            public bool StatusesChanged, SyncFlagWasSet;

            public IList<ILDAPUser> GetUsers(LdapEnvironment environment)
            {
                ReadFrom = environment;
                return new List<ILDAPUser>();
            }

            public Dictionary<string, ILDAPUser> GetUserSearchResults(IList<ILDAPUser> ldapUsers, LdapEnvironment curConfiguration) => SearchResults;

            /// <summary>
            /// Either status step sets StatusesChanged, so one flag shows whether any status work
            /// ran.
            /// </summary>
            public void DisabledUsersNotInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, int idEntityWfUser, AsynchCacheManager cacheManager, LdapEnvironment Configuration) => StatusesChanged = true;

            public void EnablePrireNorUsersThatExistInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, LDAPLicenseManager licenseManager) => StatusesChanged = true;

            public void SynchronizeUsers(Dictionary<string, ILDAPUser> results, DataView dvEntities, int idEntityWfUser, LDAPLicenseManager licenseManager, AsynchCacheManager cacheManager, LdapEnvironment Configuration)
            {
                SynchronizedResults = results;
                SynchronizedView = dvEntities;
                SynchronizedIdEntity = idEntityWfUser;
                SynchronizedWith = Configuration;
                // The flag is read from the global cache at the moment of syncing, under the key
                // the manager uses.
                SyncFlagWasSet = CCacheManager.GlobalCache.GetData("LDAP_SYNCHRONIZATION_RUNNING", "LDAP_SYNCHRONIZATION_RUNNING") != null;
            }
        }

        /// <summary>
        /// Always returns the same view, organisation "3" and entity id 7.
        /// </summary>
        private sealed class FakeUserServices : IUserPrirenorServices
        {
            public readonly DataView View = new DataView(new DataTable());
            public string GetLdapOrganization() => "3";
            public DataView GetPrirenorUsers(bool forceCacheRefresh = true) => View;
            public int GetIdEntityUser() => 7;
        }

        /// <summary>
        /// Only the warning overload records entries. Every other overload throws, so an unexpected
        /// kind of log call fails the test.
        /// </summary>
        private sealed class FakeEventLog : IEventLogService
        {
            public readonly List<string> Warnings = new List<string>();
            public void WriteErrorInEventLog(string logEntry) => throw new NotSupportedException();
            public void WriteErrorInEventLog(string logEntry, EventLogEntryType entryType)
            {
                Assert.Equal(EventLogEntryType.Warning, entryType);
                Warnings.Add(logEntry);
            }
            public void WriteErrorInEventLog(string eventName, string logEntry) => throw new NotSupportedException();
            public void WriteInformationInEventLog(string eventName, string logEntry) => throw new NotSupportedException();
            public void WriteEntryServiceInEventLog(string serviceName, string logEntry, EventLogEntryType entryType) => throw new NotSupportedException();
        }

        /// <summary>
        /// Answers only the environment type, as the enum's name; every other key is null.
        /// </summary>
        private sealed class FakeInfoManager : IPrirenorInfoManager
        {
            private readonly EnvironmentType _environment;
            public FakeInfoManager(EnvironmentType environment) { _environment = environment; }
            public string GetValue(PrirenorInfoKeys key, Prirenor.DA.CConfiguration configuration = null, bool forceSearchValueInDB = true)
                => key == PrirenorInfoKeys.EnvironmentType ? _environment.ToString() : null;
            public void UpdateValue(PrirenorInfoKeys key, string value) => throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing is stored: Get always runs the loader, and GetData always returns the default
        /// value.
        /// </summary>
        private sealed class FakeCacheManager : ICacheManager
        {
            public T Get<T>(string cachePrefix, string key, Func<T> loader) => loader();
            public T GetData<T>(string cachePrefix, string key) => default(T);
            public void Add(string cachePrefix, string key, object value) { }
            public void Remove(string cachePrefix, string key) { }
        }

        /// <summary>
        /// GetAll yields the configuration only for LdapConfiguration and an empty list for any
        /// other type. Every other member throws.
        /// </summary>
        private sealed class FakeMetadataManager : IMetadataManager
        {
            private readonly LdapConfiguration _configuration;
            public FakeMetadataManager(LdapConfiguration configuration) { _configuration = configuration; }
            public List<T> GetAll<T>(LoadType loadType) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter
                => typeof(T) == typeof(LdapConfiguration) ? new List<T> { (T)(object)_configuration } : new List<T>();
            public T GetById<T>(Guid id, LoadType loadType) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter => throw new NotSupportedException();
            public T GetById<T>(Guid id) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter => throw new NotSupportedException();
            public bool ExistsById<T>(Guid id) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter => throw new NotSupportedException();
            public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter => throw new NotSupportedException();
            public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter => throw new NotSupportedException();
            public void Save(Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter metadataObject) => throw new NotSupportedException();
            public void Delete(Guid id, bool checkReferences) => throw new NotSupportedException();
            public void BeginChangeSet() => throw new NotSupportedException();
            public void CommitChangeSet() => throw new NotSupportedException();
            public void RollbackChangeSet() => throw new NotSupportedException();
        }

        /// <summary>
        /// Only CanAddGroupOfUsers answers, with whichever Group the test last assigned; every
        /// other member throws.
        /// </summary>
        private sealed class FakeLicensingRuntime : ILicensingRuntime
        {
            public LicenseGroup Group;
            public LicenseGroup CanAddGroupOfUsers(int? numUsers = null) => Group;
            public RuntimeLicense GetLicense(out LicenseError? licenseError) => throw new NotSupportedException();
            public bool CanAddNewUser() => throw new NotSupportedException();
            public bool HasLicensedUsersExcedeed() => throw new NotSupportedException();
            public bool LicenseIsValid(out LicenseError? licenseError) => throw new NotSupportedException();
            public bool AreLicensedUsersLimitNear() => throw new NotSupportedException();
            public int GetTrialUsers() => throw new NotSupportedException();
        }

        /// <summary>
        /// Sets the two properties the licence manager reads: whether the group is unlimited and
        /// how many licences it has.
        /// </summary>
        private sealed class Seats : LicenseGroup
        {
            public Seats(bool unlimited, int seats)
            {
                IsUnlimited = unlimited;
                NumLicenses = seats;
            }
        }
    }
}
