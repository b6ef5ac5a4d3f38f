/*
 * Checks how CatalogServicesManager.Save routes an object: it gets the store for the object's type
 * from IMetadataStoreServices, asks that store whether the id exists, then calls Save for a new id
 * or Update for a stored one. When no store exists for the type, Save must throw
 * MetadataStoreNotFoundException and trace one warning without touching any store. The fakes
 * record each call and warning as text in lists, so the assertions compare exact ordered
 * sequences.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;
using Prirenor.MD.CatalogServices;
using Prirenor.MD.CatalogServices.Exceptions;
using Prirenor.MD.Persistence;
using Prirenor.MD.Trace;
using Xunit;

namespace Prirenor.MD.CatalogServices.Tests
{
    public class CatalogServicesManagerTests
    {
        /// <summary>
        /// With Stored false the store reports the id as absent and Save is expected; with true it
        /// is present and Update is expected, e.g. an id g gives the calls "ExistsById g" then
        /// "Update g".
        /// </summary>
        [Theory]
        [InlineData(false, "Save")]
        [InlineData(true, "Update")]
        public void SavingInsertsANewObjectAndUpdatesAStoredOne(bool stored, string expectedCall)
        {
            var store = new FakeStore { Stored = stored };
            // The store is registered for Entity, which is the type TestObject always reports, so
            // the manager's lookup finds this store.
            var manager = new CatalogServicesManager(new FakeStoreServices(Objects.Entity, store), new FakeTracer());
            var entity = new TestObject { Id = Guid.NewGuid() };

            manager.Save(entity);

            // Array equality compares order and length, so the existence check must come first and
            // exactly one write must follow it.
            Assert.Equal(new[] { "ExistsById " + entity.Id, expectedCall + " " + entity.Id }, store.Calls);
        }

        [Fact]
        public void AnObjectTypeWithNoStoreIsRejected()
        {
            var store = new FakeStore();
            var tracer = new FakeTracer();
            // The store is registered for Process while the object reports Entity, so GetDataStore
            // returns null here.
            var manager = new CatalogServicesManager(new FakeStoreServices(Objects.Process, store), tracer);

            Assert.Throws<MetadataStoreNotFoundException>(() => manager.Save(new TestObject { Id = Guid.NewGuid() }));
            // No call reached the store, so the missing-store check runs before any existence
            // check or write.
            Assert.Empty(store.Calls);
            Assert.Equal(new[] { "Metadata store is null" }, tracer.Warnings);
        }

        /// <summary>
        /// Its Type getter ignores any setting and always returns Entity, and OverrideStyle is
        /// always the enum's default.
        /// </summary>
        class TestObject : IMetadataObject
        {
            public Guid Id { get; set; }
            public Guid? ParentId { get; set; }
            public string Name { get; set; }
            public Objects Type { get { return Objects.Entity; } }
            public bool DeployOnParent { get; set; }
            public OverrideStyle OverrideStyle { get { return default(OverrideStyle); } }
            public bool HasOverride { get; set; }
        }

        /// <summary>
        /// Hands out the one store only for the type given at construction and null for every other
        /// type, which is how a missing store is modelled.
        /// </summary>
        class FakeStoreServices : IMetadataStoreServices
        {
            readonly Objects _type;
            readonly IMetadataStore _store;
            public FakeStoreServices(Objects type, IMetadataStore store) { _type = type; _store = store; }
            public IMetadataStore GetDataStore(Objects type) { return type == _type ? _store : null; }
        }

        /// <summary>
        /// IsLevelEnabled answers true for every level, so a warning guarded by a level check still
        /// gets through; only warnings are kept.
        /// </summary>
        class FakeTracer : ITracer
        {
            public List<string> Warnings = new List<string>();
            public bool IsLevelEnabled(TraceLevel level) { return true; }
            public void TraceInformation(string message) { }
            public void TraceWarning(string message) { Warnings.Add(message); }
            public void TraceError(string message) { }
        }

        /// <summary>
        /// Only the generic ExistsById, Save and Update are implemented; every other member throws
        /// NotSupportedException, so a manager that reached any of them would fail the test.
        /// </summary>
        class FakeStore : IMetadataStore
        {
            /// <summary>
            /// The answer ExistsById gives for every id, whatever the id.
            /// </summary>
            public bool Stored;
            public List<string> Calls = new List<string>();

            public bool ExistsById<T>(Guid Id) where T : IMetadataObject { Calls.Add("ExistsById " + Id); return Stored; }
            public void Save<T>(T obj) where T : IMetadataObject { Calls.Add("Save " + obj.Id); }
            public void Update<T>(T obj) where T : IMetadataObject { Calls.Add("Update " + obj.Id); }

            public void Delete<T>(Guid guid) where T : IMetadataObject { throw new NotSupportedException(); }
            public T Load<T>(Guid guid, EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject { throw new NotSupportedException(); }
            public T ShallowLoad<T>(Guid guid) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> Load<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> LoadFull<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> LoadFullMerge<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> Query<T>(string definitionName, Operator oper, object value) where T : IMetadataObject { throw new NotSupportedException(); }
            public List<T> Query<T>(string definitionName, Operator oper, object value, Guid? parent, bool withNullParent) where T : IMetadataObject { throw new NotSupportedException(); }
            public T LoadByName<T>(string name) where T : IMetadataObject { throw new NotSupportedException(); }
            public T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject { throw new NotSupportedException(); }
            /// <summary>
            /// This non-generic overload throws, so a passing test shows the manager goes through
            /// the generic ExistsById&lt;T&gt;.
            /// </summary>
            public bool ExistsById(Guid id) { throw new NotSupportedException(); }
            public bool ExistsByName<T>(string name) where T : IMetadataObject { throw new NotSupportedException(); }
            public bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject { throw new NotSupportedException(); }
            public bool ExistsTargetReferencesFirstLevel<T>(Guid id) { throw new NotSupportedException(); }
            public List<Guid> LoadAll() { throw new NotSupportedException(); }
            public void BeginTransaction() { throw new NotSupportedException(); }
            public void Commit() { throw new NotSupportedException(); }
            public void Rollback() { throw new NotSupportedException(); }
            public bool IsInTransaction { get { throw new NotSupportedException(); } }
        }
    }
}
