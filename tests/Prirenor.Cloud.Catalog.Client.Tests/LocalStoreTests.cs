/*
 * Exercises the per-root SQLite store through ICatalogStore. Each test writes a synchronised tree
 * or pending changes into a fresh temp folder, then reads them back through the store's queries.
 * Open builds a new CatalogLocalStoreManager over the same Local.sqlite file and root, and records
 * it. Dispose can then release every instance before it deletes the folder. Reopening after
 * DisposeInstances shows what persists on disk and whether the database is built again, which the
 * DatabaseCreated callback counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Xunit;

namespace Prirenor.Cloud.Catalog.Client.Tests
{
    /// <summary>
    /// Local store: the SQLite file the catalog client keeps per root (its schema and queries are
    /// the part's Resource/Resources and Resource/Queries), as the local provider drives it: the
    /// synchronised tree, its contents and tags, the trees read back, and the pending changes.
    /// </summary>
    public class LocalStoreTests : IDisposable
    {
        /// <summary>
        /// Only Entity declares a tag, named Table, and Tree gives its entity a Table value to
        /// match.
        /// </summary>
        private const string Definitions = "[{\"id\":1,\"type\":\"Workspace\"},{\"id\":2,\"type\":\"Entity\",\"tags\":[{\"id\":\"5f1c2a54-0d4e-4bb4-9b2b-3c6c1d1e0a01\",\"name\":\"Table\"}]},{\"id\":3,\"type\":\"Attribute\"}]";
        /// <summary>
        /// A unique folder per test instance keeps tests from sharing one database file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "catalog-store-" + Guid.NewGuid().ToString("N"));
        private readonly ObjectDefinitionManager _definitions = new ObjectDefinitionManager(Definitions, DateTime.Now);
        private readonly Guid _root = Guid.NewGuid();
        private readonly Guid _entity = Guid.NewGuid();
        private readonly Guid _attribute = Guid.NewGuid();
        private readonly List<CatalogLocalStoreManager> _managers = new List<CatalogLocalStoreManager>();

        public LocalStoreTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            _managers.ForEach(m => m.DisposeInstances());
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// When created is given, it is hooked to DatabaseCreated so a test can count how many
        /// times the file is built.
        /// </summary>
        private ICatalogStore Open(string clientVersion = "1.0", Action created = null)
        {
            var configuration = new CatalogClientConfiguration(Path.Combine(_folder, "Local.sqlite")) { ClientVersion = clientVersion };
            if (created != null)
                configuration.DatabaseCreated += () => created();
            var manager = new CatalogLocalStoreManager(_definitions, configuration);
            _managers.Add(manager);
            return manager.GetInstance(_root);
        }

        /// <summary>
        /// Built fresh on each call, so tests can edit entries freely. The workspace root is at
        /// changeset 4, and the entity and its DeployOnParent attribute are at 5.
        /// </summary>
        private List<CatalogObject> Tree() => new List<CatalogObject>
        {
            new CatalogObject { Id = _root, Name = "Workspace", Type = "Workspace", ChangeSetId = 4 },
            new CatalogObject { Id = _entity, ParentId = _root, Name = "Customer", Type = "Entity", ChangeSetId = 5,
                Tags = new List<CatalogObject.Tag> { new CatalogObject.Tag { Name = "Table", Value = "CUSTOMER" } } },
            new CatalogObject { Id = _attribute, ParentId = _entity, Name = "Code", Type = "Attribute", DeployOnParent = true, ChangeSetId = 5 },
        };

        [Fact]
        public void TheSynchronisedTreeIsStoredAndReadBack()
        {
            var created = 0;
            var store = Open(created: () => created++);
            store.UpdateObjectStructures(5, Tree());
            store.UpdateObjectsWithOnlyContent(5, new List<CatalogObject> { new CatalogObject { Id = _entity, Content = "{\"name\":\"Customer\"}", HashCode = "h1" } });
            // Releasing the instances closes the file, so the next Open reads what was persisted.
            _managers.Single().DisposeInstances();

            store = Open(created: () => created++);

            // Only the first open built the database; the reopen found the file and reused it.
            Assert.Equal(1, created);
            // The root reports 5, the changeset of the writes, although the root object itself
            // carries 4.
            Assert.Equal(5, store.GetLastChangesetForRoot());
            // Children of the entity include the entity itself as well as its attribute.
            Assert.Equal(new[] { _entity, _attribute }.OrderBy(g => g), store.GetChildren(new List<Guid> { _entity }).Select(o => o.Id).OrderBy(g => g));
            // Parents of the attribute include the attribute and every ancestor up to the root.
            // The order is not asserted, so the names are sorted.
            Assert.Equal(new[] { "Code", "Customer", "Workspace" }, store.GetParents(_attribute).Select(o => o.Name).OrderBy(n => n));
            var entity = store.GetCatalogObject(_entity);
            Assert.Equal(new object[] { "Customer", "Entity", _root, "{\"name\":\"Customer\"}" }, new object[] { entity.Name, entity.Type, entity.ParentId, entity.Content });
            var tag = Assert.Single(store.LoadTagDependencies(new List<CatalogObject> { entity }));
            Assert.Equal("CUSTOMER", tag.Value);
            // Only the entity was given content, so the root and the attribute are still
            // unsynchronised.
            Assert.Equal(new[] { _root, _attribute }.OrderBy(g => g), store.GetUnsynchronizedCatalogObjects().OrderBy(g => g));
        }
        // A CQL query runs on the local tables: an entity with its content and, as a child select,
        // the attributes under it.
        [Fact]
        public void ACqlQueryReadsTheStoredObjects()
        {
            var store = Open();
            var tree = Tree();
            tree[1].Content = "{}";
            store.UpdateObjectsWithContent(5, tree);

            // The child select puts the attributes under each entity into the same id-keyed
            // result.
            var found = store.Query("{\"select\":[{\"type\":\"Entity\",\"data\":\"*\",\"children\":[{\"type\":\"Attribute\"}]}]}");

            Assert.Equal(new[] { _entity, _attribute }.OrderBy(g => g), found.Keys.OrderBy(g => g));
            Assert.Equal("{}", found[_entity].Content);
        }

        // Cloning at DeployOnParent level reads the object and the children deployed with it, with
        // their contents.
        [Fact]
        public void DeployOnParentDependenciesAreReadWithTheirContents()
        {
            var store = Open();
            var tree = Tree();
            tree[1].Content = "{\"name\":\"Customer\"}";
            tree[2].Content = "{\"name\":\"Code\"}";
            store.UpdateObjectsWithContent(5, tree);

            // With full: true contents are read as well, and the asked-for entity comes back along
            // with its DeployOnParent child.
            var found = store.GetDeployOnParentDependencies(new List<Guid> { _entity }, full: true).ToDictionary(o => o.Id);

            Assert.Equal(new[] { _entity, _attribute }.OrderBy(g => g), found.Keys.OrderBy(g => g));
            Assert.Equal(new[] { "{\"name\":\"Customer\"}", "{\"name\":\"Code\"}" }, new[] { found[_entity].Content, found[_attribute].Content });
        }

        // Local changes wait as pending objects (a deleted one keeps its header) until the server
        // accepts their changeset; then they take its number and the deleted one goes.
        [Fact]
        public void PendingChangesWaitForTheirChangeset()
        {
            var store = Open();
            store.UpdateObjectStructures(5, Tree());
            var renamed = Tree()[1];
            renamed.Name = "Client";
            renamed.Content = "{}";
            // The deletion gives only an id; the store keeps the stored header, so the name Code
            // comes back with Deleted set.
            store.UpdatePendingObjects(new List<CatalogObject> { renamed, new CatalogObject { Id = _attribute, Deleted = true } });

            var pending = store.GetPendingCatalogObjects().ToDictionary(o => o.Id);
            Assert.Equal("Client", pending[_entity].Name);
            Assert.Equal(new object[] { "Code", true }, new object[] { pending[_attribute].Name, pending[_attribute].Deleted });

            // Accepting changeset 6 empties the pending list and moves the root to 6. It also
            // removes the deleted attribute and keeps the rename.
            store.RemovePendingObjectsMark(6);

            Assert.Empty(store.GetPendingObjects());
            Assert.Equal(6, store.GetLastChangesetForRoot());
            Assert.Null(store.GetCatalogObject(_attribute));
            Assert.Equal("Client", store.GetCatalogObject(_entity).Name);
        }

        // A store written by another client version is removed and built again empty.
        [Fact]
        public void AStoreOfAnotherClientVersionIsBuiltAgain()
        {
            var created = 0;
            Open("1.0").UpdateObjectStructures(5, Tree());
            _managers.Single().DisposeInstances();

            // Opening with version 2.0 rebuilds a file written by 1.0. created counts this open
            // only, and the changeset starts again at 0.
            var store = Open("2.0", () => created++);

            Assert.Equal(1, created);
            Assert.Equal(0, store.GetLastChangesetForRoot());
        }
    }
}
