/*
 * Tests, through the container, that the component-library manager the business-rules module
 * registers reads its libraries and their files from whatever IMetadataManager is registered. A
 * hand-written catalog stands in for metadata. It returns a fixed list of libraries, gives each
 * library's catalog files by parent id, and records the load type of every query in call order.
 * The test then checks which bytes each library ends up with and how many full-load queries were
 * made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.BusinessRules;
using Prirenor.DependencyInjector;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using PrireNor.Web.Interfaces.BusinessRules;
using Xunit;
using MetadataComponentLibrary = Prirenor.Metadata.ComponentLibrary.ComponentLibrary;

namespace Prirenor.BusinessRules.Tests
{
    /// <summary>
    /// Component libraries: the rule engine's library loader (009) asks the component manager
    /// factory registered by BusinessRulesModule for ManagerType.COMPONENTLIB and reads the installed
    /// libraries, each with the bytes of its catalog file.
    /// </summary>
    public class ComponentLibraryManagerTests
    {
        [Fact]
        public void ModuleFactoryGivesTheLibrariesWithTheirFiles()
        {
            // Only the first library gets catalog files below, so the second one exercises the
            // path where a library has no file.
            var withFile = new MetadataComponentLibrary { Id = Guid.NewGuid(), FileName = "Acme.dll" };
            var withoutFile = new MetadataComponentLibrary { Id = Guid.NewGuid(), FileName = "Empty.dll" };
            var metadata = new MetadataCatalog(new List<MetadataComponentLibrary> { withFile, withoutFile });
            // The second file, holding the single byte 9, lets the test show that only the first
            // catalog file counts. Concatenating the files or taking the last one would fail the
            // assertion on the first library.
            metadata.Files[withFile.Id.Value] = new List<CatalogFile> { new CatalogFile { File = new byte[] { 7, 8 } }, new CatalogFile { File = new byte[] { 9 } } };

            var injector = new SimpleInjectorImplementation();
            // Registered before the module is configured, so the factory the module builds reads
            // from this catalog.
            injector.RegisterInstance<IMetadataManager>(metadata);
            new BusinessRulesModule().Configure(injector);

            List<MetadataComponentLibrary> libraries = injector.Resolve<IComponentManagerFactory>()
                .GetInstance(ManagerType.COMPONENTLIB).getComponentLibraries();

            Assert.Equal(new[] { "Acme.dll", "Empty.dll" }, libraries.Select(l => l.FileName));
            // The first catalog file of a library is its file; a library without one gets no bytes.
            Assert.Equal(new byte[] { 7, 8 }, libraries[0].File);
            Assert.Empty(libraries[1].File);
            // Libraries and files are read fully: one query for the libraries, one per library.
            Assert.Equal(3, metadata.LoadTypes.Count);
            Assert.All(metadata.LoadTypes, t => Assert.Equal(LoadType.FullLoad, t));
        }

        /// <summary>
        /// The metadata catalog: the installed libraries and the files kept under each.
        /// </summary>
        private sealed class MetadataCatalog : IMetadataManager
        {
            private readonly List<MetadataComponentLibrary> _libraries;
            /// <summary>
            /// Keyed by library Id, which is the parent id the manager passes when it asks for a
            /// library's files.
            /// </summary>
            public readonly Dictionary<Guid, List<CatalogFile>> Files = new Dictionary<Guid, List<CatalogFile>>();
            /// <summary>
            /// Holds one entry per query, so 3 here means one GetAll plus one GetByParentId for
            /// each of the two libraries.
            /// </summary>
            public readonly List<LoadType> LoadTypes = new List<LoadType>();

            public MetadataCatalog(List<MetadataComponentLibrary> libraries) { _libraries = libraries; }

            /// <summary>
            /// Cast throws if T is not the component library type, so a query for any other type
            /// fails the test.
            /// </summary>
            public List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter
            {
                LoadTypes.Add(loadType);
                return _libraries.Cast<T>().ToList();
            }

            /// <summary>
            /// A null parentId throws on Value. An unknown parent gives an empty list, which is how
            /// the library without files gets no bytes.
            /// </summary>
            public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : MetadataObjectAdapter
            {
                LoadTypes.Add(loadType);
                List<CatalogFile> files;
                return Files.TryGetValue(parentId.Value, out files) ? files.Cast<T>().ToList() : new List<T>();
            }

            /// <summary>
            /// These members throw, so any call to them from the code under test fails the test.
            /// The change-set methods below do nothing.
            /// </summary>
            public T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public T GetById<T>(Guid id) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public void Save(MetadataObjectAdapter metadataObject) => throw new NotSupportedException();
            public void Delete(Guid id, bool checkReferences) => throw new NotSupportedException();
            public void BeginChangeSet() { }
            public void CommitChangeSet() { }
            public void RollbackChangeSet() { }
        }
    }
}
