/*
 * Runs SystemMetadataLoader over the shipped resources against a fake persister whose state lives
 * in this test's fields rather than a database. Saved objects collect in _saved, and the
 * config-file list with its hashes is read from and written back to _files. Because each Loader()
 * call builds a fresh loader over the same fields, a second run sees exactly what the first one
 * stored. That is how the test checks that unchanged files are not loaded again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prirenor.Catalog.Client.CatalogQL.Serialization;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Server.SystemMetadata;
using Prirenor.Catalog.Server.SystemMetadata.Converter;
using Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional;
using Prirenor.Catalog.Server.SystemMetadata.LoaderResources;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Catalog.Tags;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Catalog.Server.Tests
{
    /// <summary>
    /// System metadata: the catalog server loads the system objects shipped in its
    /// resources (SystemMetadata/Resources) into the catalog of the workspace once, keeping each
    /// file's hash; the database behind ISystemMetadataPersister is kept in memory here.
    /// </summary>
    public class SystemMetadataTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "SystemMetadataDefinitions-" + Guid.NewGuid() + ".json");
        private readonly Guid _workspace = Guid.NewGuid();
        private readonly List<CatalogObject> _saved = new List<CatalogObject>();
        /// <summary>
        /// This field is not readonly because UpdateConfigFileCatalogs replaces it. The
        /// GetCatalogConfigFiles handler reads it at call time, so a later run sees the replaced
        /// list.
        /// </summary>
        private List<CatalogConfigFile> _files = new List<CatalogConfigFile>();

        public SystemMetadataTests()
        {
            File.WriteAllText(_file, @"[ { ""type"": ""Language"", ""version"": 0 } ]");
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        private SystemMetadataLoader Loader()
        {
            // IsInTransaction answers false and the transaction calls do nothing. The lambdas read
            // a[0] as the call's first argument: SaveSystemCatalogs appends what it is given, and
            // UpdateConfigFileCatalogs stores the new file list.
            var persister = new Fake<ISystemMetadataPersister>()
                .On("IsInTransaction", a => false).On("BeginTransaction", a => null).On("Commit", a => null).On("Rollback", a => null)
                .On("GetCatalogConfigFiles", a => _files)
                .On("GetWorkSpaceGuid", a => _workspace)
                .On("SaveSystemCatalogs", a => { _saved.AddRange((List<CatalogObject>)a[0]); return null; })
                .On("DeleteAllSystemCatalogExceptTheseTypes", a => null)
                .On("UpdateConfigFileCatalogs", a => { _files = (List<CatalogConfigFile>)a[0]; return null; });
            // The repository's definition file names only Language, at version 0.
            var repository = new FileDefinitionRepository(new FileSettings(_file));
            return new SystemMetadataLoader(new SystemMetadaResourcesLoader(), new FilesToCatalogObjectsConverter(new JsonQueryResultDeserializer(), repository), persister.Object);
        }

        [Fact]
        public void TheShippedSystemObjectsAreLoadedOnceUnderTheWorkspace()
        {
            Loader().Execute();

            // The first run stores objects of 28 distinct types and records 28 config files, each
            // with a 40-character hash. The Language object is marked as a system object and
            // placed under the workspace id.
            Assert.Equal(28, _saved.Select(o => o.Type).Distinct().Count());
            var language = _saved.Single(o => o.Type == Objects.Language);
            Assert.True(language.IsSystem);
            Assert.Equal(_workspace, language.ParentId);
            Assert.Equal(28, _files.Count);
            Assert.All(_files, f => Assert.Equal(40, f.fileHash.Length));

            // Only _saved is cleared. _files keeps the hashes from the first run, so the second
            // run finds every file unchanged and saves nothing.
            _saved.Clear();
            Loader().Execute();

            Assert.Empty(_saved);
        }

        private class FileSettings : ISettingsReader
        {
            private readonly string _file;
            public FileSettings(string file) { _file = file; }
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }
    }
}
