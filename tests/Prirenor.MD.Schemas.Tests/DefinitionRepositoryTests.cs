/*
 * Checks the DefinitionRepository built with no arguments. The tests cover which object kinds its
 * bootstrap registers and the tags, root elements and versions of some of their schemas. They also
 * cover refusing unregistered kinds, replacing a schema on re-registration, and refusing a schema
 * whose tags clash by id, name or source while the earlier schema stays. Tag builds a
 * TagReference, so the clash cases differ only in id, name and source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Schema;
using Prirenor.Catalog;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.MD.Schemas;
using Xunit;

namespace Prirenor.MD.Schemas.Tests
{
    /// <summary>
    /// Metadata bootstrap: DefinitionRepository runs every register of the initializer and
    /// registers its schema (tags, version) for the register's object type.
    /// </summary>
    public class DefinitionRepositoryTests
    {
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
            // The bootstrapped DecisionTable schema carries exactly seven tag definitions.
            Assert.Equal(7, decisionTable.Tags.Count);
            Assert.Contains("name=\"DecisionTable\"", decisionTable.Items[0].Content);
            // The lookup by name returns the tag's concrete subtype, here a dynamic reference.
            Assert.IsType<TagDynamicReference>(repository.LoadTagDefinitionByName(Objects.DecisionTable, "decisionTablePolicyVersion"));

            // Assert.IsType returns the value cast to TagIndex, so its Source and DataType can be
            // checked directly.
            var version = Assert.IsType<TagIndex>(repository.LoadTagDefinitionByGuid(Objects.PolicyVersion, new Guid("FFD28040-8985-4931-8B98-2B5D0DB0B32A")));
            Assert.Equal("PolicyVersion/Version", version.Source);
            Assert.Equal(typeof(string), version.DataType);
            // Tags named "Version" differ by kind: a string for PolicyVersion but a double for
            // OfflineForm.
            Assert.Equal(typeof(double), repository.LoadTagDefinitionByName(Objects.OfflineForm, "Version").DataType);
            // Form is registered with schema version 0.
            Assert.Equal(0, repository.GetSchemaVersion(Objects.Form));
            // An unknown tag name on a registered kind gives null, whereas an unregistered kind
            // throws (see UnregisteredTypeIsRefused).
            Assert.Null(repository.LoadTagDefinitionByName(Objects.DecisionTable, "NoSuchTag"));
        }

        /// <summary>
        /// Every schema of the resource (the kinds with none have an empty text) is an XSD: those of an
        /// object kind declare its root element, the common one (shared by many kinds) none.
        /// </summary>
        [Fact]
        public void EverySchemaTextIsAnXsdOfItsRootElement()
        {
            var all = new DefinitionRepository().LoadAllSchemas();

            // An empty text cannot be read as an XSD, so the kinds without a schema are skipped.
            // Each schema has a single item holding its text.
            foreach (var schema in all.Values.Where(s => s.Items.Single().Content.Length > 0))
            {
                var xsd = XmlSchema.Read(new StringReader(schema.Items.Single().Content), null);
                // Each schema declares at most one top-level item: the root element of its kind,
                // or nothing for the common schema.
                Assert.True(xsd.Items.Count <= 1);
            }
            var policy = XmlSchema.Read(new StringReader(all[Objects.Policy].Items[0].Content), null);
            Assert.Equal("Policy", ((XmlSchemaElement)policy.Items[0]).Name);
            // Menu uses the common schema, which declares no items.
            Assert.Empty(XmlSchema.Read(new StringReader(all[Objects.Menu].Items[0].Content), null).Items);
        }

        [Fact]
        public void UnregisteredTypeIsRefused()
        {
            var repository = new DefinitionRepository();

            // Both LoadSchema and GetSchemaVersion throw ArgumentException for a kind the
            // bootstrap never registered.
            Assert.Throws<ArgumentException>(() => repository.LoadSchema(Objects.Organization));
            Assert.Throws<ArgumentException>(() => repository.GetSchemaVersion(Objects.Site));
        }

        [Fact]
        public void RegisteringATypeAgainReplacesItsSchema()
        {
            var repository = new DefinitionRepository();

            // The replacement has one tag and version 4, so the version check below tells it apart
            // from the bootstrapped schema.
            var replacement = new Schema("<xs:schema/>", new List<TagDefinition> { Tag(Guid.NewGuid(), "only", "/only") }, new List<IndexDefinition>(), 4, new I18NDefinition());
            repository.RegisterSchema(Objects.DecisionTable, replacement);

            // The repository stores the given instance itself, not a copy.
            Assert.Same(replacement, repository.LoadSchema(Objects.DecisionTable));
            Assert.Equal(4, repository.GetSchemaVersion(Objects.DecisionTable));
        }

        /// <summary>
        /// In each case the two tags share exactly one of id, name or source, and the third value
        /// is the expected end of the error message.
        /// </summary>
        public static IEnumerable<object[]> Clashes()
        {
            var id = Guid.NewGuid();
            // The tags share an id but not name or source, so the message names the id.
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

            // The tag "other" is unique; the clash is between first and second, which come after
            // it.
            var schema = new Schema(string.Empty, new List<TagDefinition> { Tag(Guid.NewGuid(), "other", "/other"), first, second }, new List<IndexDefinition>(), 1, new I18NDefinition());
            // Assert.Throws<Exception> passes only for exactly the base Exception type, not a
            // subclass.
            var error = Assert.Throws<Exception>(() => repository.RegisterSchema(Objects.DecisionTable, schema));

            Assert.Equal("There is already a tagdefinition with " + clash, error.Message);
            // The failed registration leaves the bootstrapped schema in place.
            Assert.Same(registered, repository.LoadSchema(Objects.DecisionTable));
            // A null schema is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => repository.RegisterSchema(Objects.DecisionTable, null));
        }
    }
}
