/*
 * Drives CatalogQLServices.Query and ExecuteChangeSet through the real QLDataStore,
 * CatalogQLJsonParser and JsonResponseBuilder. Their schema comes from a temporary JSON file that
 * defines Process at version 3 with one index. A change set is parsed into ChangeSet actions, and
 * the index parser adds tags to them. MemoryStore turns the actions into CatalogObjects, which a
 * query later reads back and renders as JSON. The tests count parser and loader calls to show when
 * content is parsed and when system metadata is loaded. Invalid queries and change sets must fail
 * before they reach the store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Serialization.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Catalog.Server.Serialization;
using Prirenor.Catalog.Server.SystemMetadata;
using Prirenor.Catalog.Tags;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Catalog.Server.Tests
{
    /// <summary>
    /// The server's CatalogQL query and change set, through CatalogQLServices, QLDataStore,
    /// CatalogQLJsonParser and JsonResponseBuilder over the schema file repository. The database
    /// store (IQLPersister) and the parsers of 095 are replaced by small in-memory ones.
    /// </summary>
    public class CatalogQLServicesTests : IDisposable
    {
        /// <summary>
        /// The file name includes a new Guid, so every test has its own schema file; Dispose
        /// deletes it.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "CatalogServerDefinitions-" + Guid.NewGuid() + ".json");
        private readonly IFileRepository _repository;
        private readonly MemoryStore _store = new MemoryStore();
        private readonly NameTagParser _parser = new NameTagParser();
        private readonly Loader _loader = new Loader();

        public CatalogQLServicesTests()
        {
            // Process is at version 3. An object stored at another version is refused when its
            // content is read.
            File.WriteAllText(_file, @"[ { ""type"": ""Process"", ""version"": 3, ""indexes"": [ { ""name"": ""byProcess"", ""source"": ""Process"" } ] } ]");
            _repository = new FileDefinitionRepository(new Settings(_file));
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>
        /// The index parser and the loader are fields, so the tests can count their calls
        /// afterwards. A test may pass its own loader to replace the shared one.
        /// </summary>
        private ICatalogQLServices Services(ISystemMetadataLoader loader = null)
        {
            var queryUtil = new QueryUtil();
            var parser = new CatalogQLJsonParser(_repository, new Parsers(_parser), queryUtil);
            var dataStore = new QLDataStore(_store, new JsonResponseBuilder(null, queryUtil, new QueryHelper()), _repository,
                parser, queryUtil, new CatalogProfiler());
            return new CatalogQLServices(dataStore, loader ?? _loader);
        }

        /// <summary>
        /// The content is inserted as raw JSON, and every action's name is "P".
        /// </summary>
        private static string Create(Guid id, string type, string content)
        {
            return @"{ ""action"": ""create"", ""id"": """ + id + @""", ""name"": ""P"", ""type"": """ + type + @""", ""content"": " + content + " }";
        }

        [Fact]
        public void ChangeSetIsParsedIntoTheStoreAndQueryAnswersItWithTagsAndContent()
        {
            var id = Guid.NewGuid();
            var services = Services();

            Assert.True(services.ExecuteChangeSet(@"{ ""changeSet"": [ " + Create(id, "Process", @"{ ""name"": ""Order"" }") + " ] }"));

            // Exactly one change set with one action reached the store.
            var action = Assert.Single(_store.ChangeSets).Actions.Single();
            // The index parser tagged the action from its content's name: "Order" becomes the tag
            // processName=Order.
            Assert.Equal("processName", Assert.Single(action.Tags).Name);
            Assert.Equal("Order", action.Tags[0].Value);
            Assert.Equal(action.Content, action.ContentResolved);
            var index = Assert.Single(action.Indexes);
            // The index's source is the created object itself.
            Assert.Equal(id, index.SourceGuid);

            // Data "*" asks for all data, so the content is read and returned.
            var response = JArray.Parse(services.Query(@"{ ""select"": [ { ""type"": ""Process"", ""data"": ""*"" } ] }"));

            var item = (JObject)Assert.Single(response);
            Assert.Equal(id.ToString(), (string)item["id"]);
            Assert.Equal("Process", (string)item["type"]);
            // Tags appear as properties of the item, and the content is returned as a JSON string.
            Assert.Equal("Order", (string)item["processName"]);
            Assert.Equal("Order", (string)JObject.Parse((string)item["content"])["name"]);
            // The content was deserialized once, for this query. The loader ran once across both
            // calls.
            Assert.Equal(1, _parser.Deserialized);
            Assert.Equal(1, _loader.Executions);
        }

        [Fact]
        public void QueryRejectsAnEmptySelectContentOfAnotherVersionAndSeveralIndexes()
        {
            var services = Services();

            // An empty select is refused before the system metadata loader runs.
            Assert.Throws<ArgumentException>(() => services.Query(@"{ ""select"": [] }"));
            Assert.Equal(0, _loader.Executions);

            // The object's version is 2 while the schema defines Process at 3, so reading its
            // content throws.
            _store.Objects.Add(new CatalogObject(Guid.NewGuid(), null, "Old", Objects.Process, false, 2) { Content = "{}" });
            Assert.Throws<InvalidContentDefinitionException>(() => services.Query(@"{ ""select"": [ { ""type"": ""Process"", ""data"": ""*"" } ] }"));

            string twoIndexes = @"{ ""select"": [ { ""type"": ""Process"", ""index"": { ""name"": ""a"", ""id"": [] } }, { ""type"": ""Process"", ""index"": { ""name"": ""b"", ""id"": [] } } ] }";
            // Two select items that each name an index are refused.
            Assert.Throws<InvalidCatalogOperationException>(() => services.QueryJsonContent(twoIndexes));
        }

        [Fact]
        public void ContentOfATypeWhoseHintsNeedNoParsersIsNotParsed()
        {
            // A Resource object with content "{}", which the query below asks for in full.
            _store.Objects.Add(new CatalogObject(Guid.NewGuid(), null, "R", Objects.Resource, false, 0) { Content = "{}" });

            JArray.Parse(Services().Query(@"{ ""select"": [ { ""type"": ""Resource"", ""data"": ""*"" } ] }"));

            // The index parser's Deserialize was never called for a Resource.
            Assert.Equal(0, _parser.Deserialized);
        }

        [Theory]
        [InlineData(" ")]
        [InlineData("BadType")]
        public void ABlankOrInvalidChangeSetNeverReachesTheStore(string secondType)
        {
            var services = Services();
            // Either a blank string, or a change set whose second action has an unknown type while
            // its first is valid.
            string changeSet = secondType == " " ? " " : @"{ ""changeSet"": [ " + Create(Guid.NewGuid(), "Process", "{}") + ", "
                + Create(Guid.NewGuid(), secondType, "{}") + " ] }";

            Assert.Throws<ArgumentException>(() => services.ExecuteChangeSet(changeSet));

            // Nothing was stored, not even the valid first action.
            Assert.Empty(_store.ChangeSets);
        }

        [Fact]
        public void AFailedSystemMetadataLoadIsRetriedByTheNextServicesInstance()
        {
            var loader = new Loader { FailFirst = true };

            // The first services instance fails because its loader throws.
            Assert.Throws<InvalidOperationException>(() => Services(loader).Query(@"{ ""select"": [ { ""type"": ""Process"" } ] }"));
            Assert.False(loader.Executed);

            var services = Services(loader);
            services.Query(@"{ ""select"": [ { ""type"": ""Process"" } ] }");
            services.Query(@"{ ""select"": [ { ""type"": ""Process"" } ] }");
            // The second instance loads once and does not load again on its second query: one
            // failed call plus one success makes two.
            Assert.Equal(2, loader.Executions);
        }

        private class Settings : ISettingsReader
        {
            private readonly string _file;
            public Settings(string file) { _file = file; }
            /// <summary>
            /// Only the repository's file key is answered; all others read as null.
            /// </summary>
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }

        private class Loader : ISystemMetadataLoader
        {
            public bool FailFirst;
            public int Executions;
            public bool Executed { get; set; }

            /// <summary>
            /// Execute counts every call. With FailFirst set, only the very first call throws.
            /// </summary>
            public void Execute()
            {
                Executions++;
                if (FailFirst && Executions == 1)
                {
                    throw new InvalidOperationException("load failed");
                }
            }
        }

        /// <summary>In-memory stand-in for the database store: keeps created objects with their tags.</summary>
        private class MemoryStore : IQLPersister
        {
            /// <summary>
            /// ChangeSet keeps every change set as received, while Objects holds the created
            /// objects that queries read.
            /// </summary>
            public readonly List<ChangeSet> ChangeSets = new List<ChangeSet>();
            public readonly List<CatalogObject> Objects = new List<CatalogObject>();

            public bool ExecuteChangeSet(ChangeSet changeSet)
            {
                ChangeSets.Add(changeSet);
                foreach (var action in changeSet.Actions)
                {
                    // Enum.Parse throws on a type name it does not know.
                    var type = (Objects)Enum.Parse(typeof(Objects), action.Type);
                    // Objects are stored at version 3 to match the schema's Process version, so
                    // the query accepts their content.
                    var catalogObject = new CatalogObject(new Guid(action.Id), null, action.Name, type, false, 3)
                    {
                        Content = action.Content,
                        StringContentResolved = action.ContentResolved
                    };
                    // Each tag becomes an IndexValue keyed on the new object's id.
                    catalogObject.Tags = action.Tags.ConvertAll(t => new IndexValue(catalogObject.Id, new Guid(t.TagId), t.Name, t.Value));
                    Objects.Add(catalogObject);
                }
                return true;
            }

            public List<CatalogObject> Query(Select select, bool loadIndexes = true)
            {
                // Only the item types filter the objects; conditions and the loadIndexes flag are
                // ignored.
                return Objects.Where(o => select.Items.Any(i => i.Type == o.Type)).ToList();
            }

            public void SaveContentResolved(List<CatalogObject> changeSet)
            {
            }
        }

        /// <summary>Stand-in for the index parser: tags each object with the "name" of its content.</summary>
        private class NameTagParser : IParser
        {
            public int Deserialized;

            /// <summary>
            /// Deserialize only counts its calls; the content is left unchanged.
            /// </summary>
            public void Deserialize(CatalogObject obj, ref OutputValue content)
            {
                Deserialized++;
            }

            public void Serialize(Schema schema, CatalogObject obj, ref OutputValue content)
            {
                // The content must be a JSON object. Content without "name", such as "{}", gets no
                // tag.
                var name = (string)JObject.Parse(content.Content)["name"];
                if (name != null)
                {
                    obj.Tags.Add(new IndexValue(obj.Id, Guid.NewGuid(), "processName", name));
                }
            }
        }

        /// <summary>
        /// Does nothing either way; it is returned for every parser kind other than the index.
        /// </summary>
        private class NoParser : IParser
        {
            public void Deserialize(CatalogObject obj, ref OutputValue content) { }
            public void Serialize(Schema schema, CatalogObject obj, ref OutputValue content) { }
        }

        private class Parsers : IJsonParsersFactory
        {
            private readonly IParser _index;
            public Parsers(IParser index) { _index = index; }
            /// <summary>
            /// The Index kind gets the counting parser; every other kind gets a new NoParser.
            /// </summary>
            public IParser GetInstance(JsonParserType key) { return key == JsonParserType.Index ? _index : new NoParser(); }
            /// <summary>
            /// TryGetInstance always succeeds.
            /// </summary>
            public bool TryGetInstance(JsonParserType key, out IParser instance) { instance = GetInstance(key); return true; }
            public Dictionary<JsonParserType, IParser> GetAllInstances() { throw new NotSupportedException(); }
            public IParser GetInstance(JsonParserType key, params Func<object, object>[] assistedFields) { return GetInstance(key); }
        }

        private class QueryHelper : IQueryHelper
        {
            public bool EvalWhere(CatalogObject catalogObject, SelectItem item, Guid? parentGuid, IFileRepository repository)
            {
                // The where-clause check compares only the types.
                return catalogObject.Type == item.Type;
            }
        }

        private class QueryUtil : IQueryUtil
        {
            /// <summary>
            /// Data "*" means all data, and content is needed as soon as any item asks for it.
            /// </summary>
            public bool IsSelectAllData(SelectItem item) { return item.Data == "*"; }
            public List<string> GetPropertiesInQuery(SelectItem selectItem) { return null; }
            public bool IsRequiredContent(SelectItem[] selectItems) { return selectItems.Any(IsSelectAllData); }
            public bool IsValidJson(string content)
            {
                // A string counts as valid JSON when JToken.Parse accepts it.
                try { JToken.Parse(content); return true; } catch (Exception) { return false; }
            }
            /// <summary>
            /// These members throw NotSupportedException, so a test that reaches any of them fails.
            /// </summary>
            public Guid GetTagId(Objects type, ExpressionNode expNode, IFileRepository repository, ref string compareValue) { throw new NotSupportedException(); }
            public Type GetTagDataType(Objects objType, Guid tagId, IFileRepository repository) { throw new NotSupportedException(); }
            public string GetParamName(ref int numParams) { throw new NotSupportedException(); }
            public string GetOperatorString(ExpressionOperator oper) { throw new NotSupportedException(); }
            public string GetTrimmedValueWithoutSingleQuotes(string val) { throw new NotSupportedException(); }
            public bool IsCatalogView() { throw new NotSupportedException(); }
            public T ConvertTo<T>(object objectToConvert) { throw new NotSupportedException(); }
        }
    }
}
