/*
 * Exercises FileDefinitionRepository, which reads each catalog type's schema (version, tags,
 * indexes, localization) from the JSON file named in the settings. Each test writes the file
 * through Repository() before building the repository. The tests fix its caching rules: LoadSchema
 * keeps the first load and a stored empty schema for undefined types, LoadAllSchemas rereads the
 * file, RegisterSchema validates and replaces one type's schema, and a bad file fails every later
 * lookup with the same exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Catalog.Tests
{
    /// <summary>
    /// The catalog's schema repository (tags and indexes of each object type), read from
    /// the definition file named by the "RepositoryFileName" setting.
    /// </summary>
    public class FileDefinitionRepositoryTests : IDisposable
    {
        private static readonly Guid NameTagId = Guid.NewGuid();
        private static readonly Guid EntityTagId = Guid.NewGuid();

        /// <summary>
        /// Process is at version 3, with an Index tag of Numeric data type, a Reference tag, two
        /// indexes (one without a source) and i18n rules. Entity is at version 1 and has nothing
        /// else.
        /// </summary>
        private static readonly string Definitions = @"[
  { ""type"": ""Process"", ""version"": 3,
    ""tags"": [
      { ""id"": """ + NameTagId + @""", ""name"": ""processName"", ""source"": ""/name"", ""type"": ""Index"", ""dataType"": ""Numeric"" },
      { ""id"": """ + EntityTagId + @""", ""name"": ""entity"", ""source"": ""/entityId"", ""type"": ""Reference"" } ],
    ""indexes"": [ { ""name"": ""byProcess"" }, { ""name"": ""byEntity"", ""source"": ""Entity"" } ],
    ""i18n"": { ""byTag"": [ ""processName"" ], ""byJsonPath"": [ { ""source"": ""$.steps"", ""idProperty"": ""id"", ""localizableProperty"": ""label"" } ] } },
  { ""type"": ""Entity"", ""version"": 1 }
]";

        /// <summary>
        /// A unique path per instance lets tests run side by side without sharing a definition
        /// file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "DefinitionRepository-" + Guid.NewGuid() + ".json");

        private class Settings : ISettingsReader
        {
            private readonly string _file;
            public Settings(string file) { _file = file; }
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }

        /// <summary>
        /// The file is written before the repository is built, and later tests may overwrite it to
        /// show what gets reread.
        /// </summary>
        private IFileRepository Repository(string json)
        {
            File.WriteAllText(_file, json);
            return new FileDefinitionRepository(new Settings(_file));
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void LoadsTagsIndexesAndLocalizationOfEachTypeFromTheDefinitionFile()
        {
            var repository = Repository(Definitions);

            var schema = repository.LoadSchema(Objects.Process);
            Assert.Equal(3, schema.Version);
            Assert.Equal(1, repository.LoadSchema(Objects.Entity).Version);

            var name = Assert.IsType<TagIndex>(repository.LoadTagDefinitionByName(Objects.Process, "processName"));
            Assert.Equal(NameTagId, name.Id);
            // The Numeric data type is exposed as the CLR type double.
            Assert.Equal(typeof(double), name.DataType);
            Assert.Equal("/entityId", Assert.IsType<TagReference>(repository.LoadTagDefinitionByGuid(Objects.Process, EntityTagId)).Source);
            // Name lookup is case-sensitive: "ProcessName" finds nothing, although "processName"
            // exists.
            Assert.Null(repository.LoadTagDefinitionByName(Objects.Process, "ProcessName"));

            // An index with no source belongs to the schema's own type.
            Assert.Equal(new[] { "Process:16", "Entity:8" },
                schema.Indexes.ConvertAll(i => i.SourceClassType + ":" + i.SourceClassTypeInt));
            Assert.Equal(new[] { "processName" }, schema.I18NDefinition.ByTag);
            Assert.Equal("label", schema.I18NDefinition.ByJsonPath[0].LocalizableProperty);
        }

        [Fact]
        public void TypeWithoutDefinitionGetsOneStoredEmptySchema()
        {
            var repository = Repository(Definitions);

            // Role has no entry in the file. It gets an empty schema at version 0, the same
            // instance is returned on the next call, yet LoadAllSchemas does not list it.
            var schema = repository.LoadSchema(Objects.Role);

            Assert.Empty(schema.Tags);
            Assert.Equal(0, schema.Version);
            Assert.Same(schema, repository.LoadSchema(Objects.Role));
            Assert.DoesNotContain(Objects.Role, repository.LoadAllSchemas().Keys);
        }

        [Fact]
        public void LoadAllSchemasRereadsTheFileWhileLoadSchemaKeepsTheFirstLoad()
        {
            var repository = Repository(Definitions);
            Assert.Equal(3, repository.LoadSchema(Objects.Process).Version);

            // The file is rewritten after the first load. LoadAllSchemas sees version 4, while
            // LoadSchema still answers from its earlier load with version 3.
            File.WriteAllText(_file, @"[ { ""type"": ""Process"", ""version"": 4 } ]");

            Assert.Equal(4, repository.LoadAllSchemas()[Objects.Process].Version);
            Assert.Equal(3, repository.LoadSchema(Objects.Process).Version);
        }

        [Theory]
        [InlineData("id")]
        [InlineData("name")]
        [InlineData("source")]
        public void RegisterSchemaRefusesTagsThatRepeatAnIdNameOrSource(string field)
        {
            var repository = Repository(Definitions);
            var first = new TagReference(Guid.NewGuid(), "a", "/a");
            // The second tag repeats exactly one field of the first, as chosen by the case, and
            // differs in the other two.
            var second = new TagReference(field == "id" ? first.Id : Guid.NewGuid(), field == "name" ? "a" : "b", field == "source" ? "/a" : "/b");
            var schema = new Schema(string.Empty, new List<TagDefinition> { first, second }, null, 9, null);

            // Validation throws a plain Exception whose message names the repeated field. The
            // stored Process schema stays at version 3, so nothing is registered.
            var error = Assert.Throws<Exception>(() => repository.RegisterSchema(Objects.Process, schema));

            Assert.StartsWith("There is already a tagdefinition with " + field + ":", error.Message);
            Assert.Equal(3, repository.LoadSchema(Objects.Process).Version);
        }

        [Fact]
        public void RegisterSchemaReplacesTheTypesSchemaAndRefusesNull()
        {
            var repository = Repository(Definitions);
            var schema = new Schema(string.Empty, new List<TagDefinition> { new TagReference(Guid.NewGuid(), "a", "/a") }, null, 9, null);

            // The registered schema replaces the whole Process entry, so the processName tag from
            // the file is no longer found.
            repository.RegisterSchema(Objects.Process, schema);

            Assert.Same(schema, repository.LoadSchema(Objects.Process));
            Assert.Null(repository.LoadTagDefinitionByName(Objects.Process, "processName"));
            Assert.Throws<ArgumentNullException>(() => repository.RegisterSchema(Objects.Process, null));
        }

        [Theory]
        [InlineData(@"[ { ""type"": ""NoSuchType"", ""version"": 1 } ]")]
        [InlineData(@"[ { ""type"": ""Entity"", ""version"": 1 }, { ""type"": ""Entity"", ""version"": 2 } ]")]
        [InlineData(@"[ { ""type"": ""Entity"", ""version"": 1, ""tags"": [ { ""name"": ""n"", ""source"": ""/n"", ""type"": ""Index"" } ] } ]")]
        [InlineData(@"[ { ""type"": ""Entity"", ""version"": 1, ""indexes"": [ { ""name"": ""i"", ""source"": ""NoSuchType"" } ] } ]")]
        public void ABadDefinitionFailsEveryLookupNotJustTheFirst(string json)
        {
            var repository = Repository(json);

            var first = Assert.ThrowsAny<ArgumentException>(() => repository.LoadSchema(Objects.Entity));
            // A lookup for a different type rethrows the very same exception instance, so the
            // failed load is kept rather than retried.
            Assert.Same(first, Assert.ThrowsAny<ArgumentException>(() => repository.LoadSchema(Objects.Process)));
        }

        // Without a definitions file in the settings, the definitions the part ships (its Resource
        // RepositoryDefinition) name every catalog type at version 0, with no tags of its own.
        [Fact]
        public void WithoutADefinitionsFileThePartsDefinitionsNameEveryType()
        {
            // With a null file name, the repository falls back to the definitions shipped with it.
            var repository = new FileDefinitionRepository(new Settings(null));

            Assert.Contains(Objects.Entity, repository.LoadAllSchemas().Keys);
            Assert.Equal(0, repository.LoadSchema(Objects.Entity).Version);
            Assert.Empty(repository.LoadSchema(Objects.Entity).Tags);
        }
    }
}
