using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas;
using Xunit;

namespace Prirenor.MD.Schemas.Tests
{
    /// <summary>
    /// J120 metadata bootstrap: DefinitionRepository runs every register of the initializer and
    /// registers its schema (tags, version) for the register's object type.
    /// </summary>
    public class DefinitionRepositoryTests
    {
        /// <summary>
        /// The schema texts (Schemas/Definitions.resx) are not in the tree: the test hands the
        /// generated resource class a manager that answers each name with a small stand-in XSD.
        /// </summary>
        private class StandInDefinitions : ResourceManager
        {
            public override string GetString(string name, CultureInfo culture)
            {
                return "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"" + name + "\"/></xs:schema>";
            }
        }

        static DefinitionRepositoryTests()
        {
            typeof(DefinitionRepository).Assembly.GetType("Prirenor.MD.Schemas.Schemas.Definitions")
                .GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new StandInDefinitions());
        }

        private static TagDefinition Tag(Guid id, string name, string source)
        {
            return new TagReference(id, name, source);
        }

        [Fact]
        public void BootstrapRegistersTheSchemaOfEveryRegisteredType()
        {
            var repository = new DefinitionRepository();

            var all = repository.LoadAllSchemas();
            Assert.Contains(Objects.DecisionTable, all.Keys);
            Assert.Contains(Objects.MetadataAuthorizationUser, all.Keys);
            Assert.Contains(Objects.Language, all.Keys);
            Assert.Contains((Objects)5030, all.Keys);

            var decisionTable = repository.LoadSchema(Objects.DecisionTable);
            Assert.Equal(7, decisionTable.Tags.Count);
            Assert.Contains("name=\"DecisionTable\"", decisionTable.Items[0].Content);
            Assert.IsType<TagDynamicReference>(repository.LoadTagDefinitionByName(Objects.DecisionTable, "decisionTablePolicyVersion"));

            var version = Assert.IsType<TagIndex>(repository.LoadTagDefinitionByGuid(Objects.PolicyVersion, new Guid("FFD28040-8985-4931-8B98-2B5D0DB0B32A")));
            Assert.Equal("PolicyVersion/Version", version.Source);
            Assert.Equal(typeof(string), version.DataType);
            Assert.Equal(typeof(double), repository.LoadTagDefinitionByName(Objects.OfflineForm, "Version").DataType);
            Assert.Equal(0, repository.GetSchemaVersion(Objects.Form));
            Assert.Null(repository.LoadTagDefinitionByName(Objects.DecisionTable, "NoSuchTag"));
        }

        [Fact]
        public void UnregisteredTypeIsRefused()
        {
            var repository = new DefinitionRepository();

            Assert.Throws<ArgumentException>(() => repository.LoadSchema(Objects.Organization));
            Assert.Throws<ArgumentException>(() => repository.GetSchemaVersion(Objects.Site));
        }

        [Fact]
        public void RegisteringATypeAgainReplacesItsSchema()
        {
            var repository = new DefinitionRepository();

            var replacement = new Schema("<xs:schema/>", new List<TagDefinition> { Tag(Guid.NewGuid(), "only", "/only") }, new List<IndexDefinition>(), 4, new I18NDefinition());
            repository.RegisterSchema(Objects.DecisionTable, replacement);

            Assert.Same(replacement, repository.LoadSchema(Objects.DecisionTable));
            Assert.Equal(4, repository.GetSchemaVersion(Objects.DecisionTable));
        }

        public static IEnumerable<object[]> Clashes()
        {
            var id = Guid.NewGuid();
            yield return new object[] { Tag(id, "a", "/a"), Tag(id, "b", "/b"), "id: " + id };
            yield return new object[] { Tag(Guid.NewGuid(), "a", "/a"), Tag(Guid.NewGuid(), "a", "/b"), "name: a" };
            yield return new object[] { Tag(Guid.NewGuid(), "a", "/a"), Tag(Guid.NewGuid(), "b", "/a"), "source: /a" };
        }

        [Theory]
        [MemberData(nameof(Clashes))]
        public void ConflictingTagIsRefusedAndTheRegisteredSchemaStays(TagDefinition first, TagDefinition second, string clash)
        {
            var repository = new DefinitionRepository();
            var registered = repository.LoadSchema(Objects.DecisionTable);

            var schema = new Schema(string.Empty, new List<TagDefinition> { Tag(Guid.NewGuid(), "other", "/other"), first, second }, new List<IndexDefinition>(), 1, new I18NDefinition());
            var error = Assert.Throws<Exception>(() => repository.RegisterSchema(Objects.DecisionTable, schema));

            Assert.Equal("There is already a tagdefinition with " + clash, error.Message);
            Assert.Same(registered, repository.LoadSchema(Objects.DecisionTable));
            Assert.Throws<ArgumentNullException>(() => repository.RegisterSchema(Objects.DecisionTable, null));
        }
    }
}
