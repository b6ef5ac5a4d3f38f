/*
 * Tests CatalogServiceImpl against a fake persister that is put into its private _persister field
 * by reflection, so no database is used. Each test passes a lambda that maps a persister method
 * name and its arguments to a canned return value, and answers null for anything else. Afterwards
 * CallsOf picks the recorded arguments of one method by name, which shows what the service saved
 * or asked the store. TestConfiguration holds the service switches fixed, and each test sets
 * IsOnPremises, Provider or UseLocalDataBase to pick the path it covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.Store.Sql;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Tests
{
    /// <summary>
    /// The overrides keep the local cache on and turn reference processing, traces and transport
    /// compression off; tests set IsOnPremises, Provider and UseLocalDataBase through object
    /// initializers.
    /// </summary>
    internal class TestConfiguration : CatalogConfiguration, ICacheConfiguration
    {
        public TestConfiguration() : base("Data Source=localhost;User Id=u;Password=p") { }
        public override bool UseLocalCache => true;
        public override bool ProcessReferences => false;
        public override bool EnableTraces => false;
        public override bool UseCompressionOnTransport => false;
        public override string ArchivingConnectionString => "UseDevelopmentStorage=true";
    }

    public class CatalogServerTests
    {
        private static readonly Guid Root = Guid.NewGuid();

        /// <summary>The service over a fake persister (the real one needs SQL Server).</summary>
        private static CatalogServiceImpl Service(Func<string, object[], object> persister, out Fake<ICatalogPersister> fake, bool onPremises = true)
        {
            // onPremises defaults to true, and only the lock test turns it off. The reflection
            // ties this helper to the private field name _persister: if that field is renamed,
            // GetField returns null and SetValue throws a NullReferenceException.
            var service = new CatalogServiceImpl(new TestConfiguration { IsOnPremises = onPremises });
            typeof(CatalogServiceImpl).GetField("_persister", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(service, Fake<ICatalogPersister>.Create(persister, out fake));
            return service;
        }

        private static List<object[]> CallsOf(Fake<ICatalogPersister> fake, string name)
        {
            // Uses the indexed Where overload to pair Arguments[i] with Calls[i], so it depends on
            // the fake recording both lists in step, one entry per call in call order.
            return fake.Arguments.Where((a, i) => fake.Calls[i] == name).ToList();
        }

        [Fact]
        public void ExecuteChangeSet_SavesObjectsAndCachesNewChangesetId()
        {
            var id = Guid.NewGuid();
            var root = Guid.NewGuid();
            // The (object) cast gives the conditional a common type. The store's current id of 5
            // equals the base id 5 passed below, so the server is not ahead as it is in the
            // conflict test.
            var service = Service((m, a) => m == "SaveChangeSet" ? 42 : m == "GetCurrentChangeSetId" ? (object)5 : null, out var fake);

            // JSON-string overload, with the root as a string; one Entity object named Customer is
            // sent.
            var response = service.ExecuteChangeSet(root.ToString(), "{\"changeSet\":[{\"id\":\"" + id + "\",\"type\":\"Entity\",\"name\":\"Customer\"}]}", 5);

            Assert.Equal(CatalogResponse.ResponseType.OK, response.Type);
            Assert.Equal(42, response.ChangesetId);
            // Single also asserts that the service saved exactly once; the first argument of
            // SaveChangeSet is the list of objects to save.
            var saved = (List<CatalogObject>)CallsOf(fake, "SaveChangeSet").Single()[0];
            Assert.Equal("Customer", saved.Single(o => o.Id == id).Name);
            // The new id is answered from the cache, without asking the store again.
            var storeReads = CallsOf(fake, "GetCurrentChangeSetId").Count;
            // The counts are compared before and after rather than against zero, so store reads
            // made during ExecuteChangeSet itself do not affect the check.
            Assert.Equal(42, service.GetLastChangeSetId(root));
            Assert.Equal(storeReads, CallsOf(fake, "GetCurrentChangeSetId").Count);
        }

        /// <summary>
        /// Only the class name of the built persister is compared, so the factory is checked
        /// without opening a connection through the returned object.
        /// </summary>
        [Theory]
        [InlineData(DatabaseProvider.SqlServer, "SqlServerCatalogPersister")]
        [InlineData(DatabaseProvider.Oracle, "OracleCatalogPersister")]
        public void PersisterFactory_PicksStoreByProvider(DatabaseProvider provider, string typeName)
        {
            var configuration = new TestConfiguration { Provider = provider };
            var persister = CatalogPersisterFactory.BuildCatalogPersister(configuration, CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options()));
            Assert.Equal(typeName, persister.GetType().Name);
        }

        [Fact]
        public void ExecuteChangeSet_ServerAheadWithChangedObjects_ReturnsConflictAndSavesNothing()
        {
            var changed = new CatalogObject { Id = Guid.NewGuid(), Name = "Changed" };
            // The store reports changeset 9 while the client sends base 3, so the server is ahead.
            // GetCatalogConflicts returns the server's copy of an object with the same Id as the
            // one sent.
            var service = Service((m, a) => m == "GetCurrentChangeSetId" ? 9 : m == "GetCatalogConflicts" ? (object)new List<CatalogObject> { changed } : null, out var fake);

            var response = service.ExecuteChangeSet(Guid.NewGuid().ToString(), new List<CatalogObject> { new CatalogObject { Id = changed.Id } }, 3);

            Assert.Equal(CatalogResponse.ResponseType.CONFLICT, response.Type);
            // Same, not Equal: the conflict response carries the exact instance the store
            // returned, not the client's object.
            Assert.Same(changed, response.Objects.Single());
            Assert.Empty(CallsOf(fake, "SaveChangeSet"));
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 1)]
        public void ExecuteChangeSet_CascadeDeleteTakesChildrenAlong(bool cascade, int savedCount)
        {
            var parent = new CatalogObject { Id = Guid.NewGuid(), Deleted = true };
            var child = new CatalogObject { Id = Guid.NewGuid(), ParentId = parent.Id };
            // GetChildrenHeaders returns the parent's own header plus the child. With cascade on,
            // 2 objects are saved (parent and child, not the parent twice); with cascade off only
            // the parent is saved.
            var service = Service((m, a) => m == "GetCurrentChangeSetId" || m == "SaveChangeSet" ? 1
                : m == "GetChildrenHeaders" ? (object)new List<CatalogObject> { new CatalogObject { Id = parent.Id }, child } : null, out var fake);

            // The fourth argument is false here and true in the reference test; the fifth is the
            // cascade flag under test.
            service.ExecuteChangeSet(Guid.NewGuid().ToString(), new List<CatalogObject> { parent }, 1, false, cascade);

            var saved = (List<CatalogObject>)CallsOf(fake, "SaveChangeSet").Single()[0];
            Assert.Equal(savedCount, saved.Count);
            // The child was built without Deleted, so this proves the cascade marks every saved
            // object as deleted.
            Assert.All(saved, o => Assert.True(o.Deleted));
        }

        [Fact]
        public void ExecuteChangeSet_DeletingReferencedObject_IsRejected()
        {
            var target = new CatalogObject { Id = Guid.NewGuid(), Deleted = true };
            // The children headers contain only the target itself, and the one external reference
            // has target.Id as its third constructor argument, which is the id reported below.
            var service = Service((m, a) => m == "GetCurrentChangeSetId" ? 1
                : m == "GetChildrenHeaders" ? new List<CatalogObject> { new CatalogObject { Id = target.Id } }
                : m == "GetExternalReferences" ? (object)new List<CatalogReference> { new CatalogReference(Guid.NewGuid(), Guid.NewGuid(), target.Id) } : null, out var fake);

            var e = Assert.Throws<CatalogServiceException>(() => service.ExecuteChangeSet(Guid.NewGuid().ToString(), new List<CatalogObject> { target }, 1, true));

            Assert.Equal("Object is referenced", e.Code);
            // Data["ReferencedObjects"] lists the ids of the deleted objects that are still
            // referenced, here only the target.
            Assert.Equal(new List<Guid> { target.Id }, (List<Guid>)e.Data["ReferencedObjects"]);
            Assert.Empty(CallsOf(fake, "SaveChangeSet"));
        }

        [Fact]
        public void ExecuteChangeSet_LockedObjectCheckedOutAgain_IsRejected()
        {
            var lockInfo = new CatalogObject { Id = Guid.NewGuid(), Type = "LockInfo", Content = "{\"isLocked\":\"true\"}" };
            // IsOnPremises is false for this test. The lambda answers the same way on both calls,
            // so the rejection of the second call has to come from state the service keeps after
            // the first call.
            var service = Service((m, a) => m == "GetCurrentChangeSetId" || m == "SaveChangeSet" ? (object)1 : null, out var fake, onPremises: false);

            service.ExecuteChangeSet(Guid.NewGuid().ToString(), new List<CatalogObject> { lockInfo }, 1);
            // The second call uses a new root guid but the same LockInfo object whose content says
            // it is locked.
            var e = Assert.Throws<CatalogServiceException>(() => service.ExecuteChangeSet(Guid.NewGuid().ToString(), new List<CatalogObject> { lockInfo }, 1));

            Assert.Equal("LockedObject", e.Code);
        }

        [Fact]
        public void SyncObjectTree_SkipsEmptyWindowsUntilChangesOrUpToDate()
        {
            var root = Guid.NewGuid();
            var changed = new CatalogObject { Id = Guid.NewGuid() };
            // The store is at changeset 2500. GetObjectTree gets a window start as a[1] and
            // returns an empty tree below 2000 and the changed object from 2000 on.
            var service = Service((m, a) => m == "GetCurrentChangeSetId" ? 2500
                : m == "GetObjectTree" ? (object)((int)a[1] < 2000 ? new Dictionary<Guid, CatalogObject>() : new Dictionary<Guid, CatalogObject> { { changed.Id, changed } }) : null, out var fake);

            // Syncing from 100 hits empty windows at 100 and 1100, then finds the object at 2100.
            // So empty windows do not end the sync, and it stops once changes are found.
            var response = service.SyncObjectTree(root.ToString(), 100);

            Assert.Same(changed, response.Objects.Single());
            // Windows of 1000 changesets: 100, 1100, 2100.
            Assert.Equal(new[] { 100, 1100, 2100 }, CallsOf(fake, "GetObjectTree").Select(a => (int)a[1]));
        }

        [Fact]
        public void RequestsMissingRequiredInput_AreRejected()
        {
            var root = Guid.NewGuid();
            // Every persister call answers null; the point of the test is the final check that the
            // store is never called, so validation runs before any store access.
            var service = Service((m, a) => null, out var fake);

            // Passing 0 for the page arguments is rejected with the code InvalidPage.
            Assert.Equal("InvalidPage", Assert.Throws<CatalogServiceException>(() => service.GetPackage(root, 0, false, 0)).Code);
            Assert.Throws<CatalogServiceException>(() => service.MarkMetadata(root.ToString(), new List<Guid> { Guid.NewGuid() }, 1, false, false));
            // The cast to List<CatalogObject> picks the list overload over the JSON-string
            // overload when passing null.
            Assert.Throws<CatalogServiceException>(() => service.ExecuteChangeSet(root.ToString(), (List<CatalogObject>)null, 1));
            Assert.Empty(fake.Calls);
        }
    }
}
