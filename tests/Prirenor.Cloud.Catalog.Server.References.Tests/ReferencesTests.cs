/*
 * Tests both directions of catalog references using fake configurations and persisters. When
 * saving, ProcessReferences finds target ids under "baref"/"ref" and swaps each for a pointer
 * GUID. It then hands the link rows and the encoded content to SaveReferences. When reading,
 * ResolveContent looks up links with GetReferencesWithObjName and turns pointers back into target
 * ids or names. Saved bytes are decoded with CatalogObjectBuilder, so the tests read them back
 * under the same rules the server uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Server.Common;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.References.Tests
{
    public class ReferencesTests
    {
        /// <summary>
        /// Answers only these four settings; reading any other member throws NotSupportedException,
        /// so a test fails if the processor reads a setting not given here.
        /// </summary>
        private static ICatalogConfiguration Configuration(DatabaseProvider provider, bool utf8 = true, bool compress = false, int threshold = 1000)
        {
            // The callback is given the member's name, with property reads as "get_" plus the
            // property name.
            return Fake<ICatalogConfiguration>.Create((name, args) =>
            {
                switch (name)
                {
                    case "get_Provider": return provider;
                    case "get_UseUTF8OnPersistence": return utf8;
                    case "get_UseCompressionOnPersistence": return compress;
                    case "get_CompressionThreshold": return threshold;
                    default: throw new NotSupportedException(name);
                }
            }, out _);
        }

        /// <summary>
        /// A server builder with threshold 1000 and a UTF-8 default, used only to decode the saved
        /// bytes.
        /// </summary>
        private static CatalogObjectBuilder Builder()
        {
            return CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options { Threshold = 1000, DefaultEncoding = ContentEncoding.UTF8 });
        }

        // References: ids in content become per-link pointers, the links and the expanded content are saved.
        [Fact]
        public void ProcessReferencesSwapsIdsForPointersAndSavesLinksAndContent()
        {
            var root = Guid.NewGuid(); var source = Guid.NewGuid(); var target = Guid.NewGuid();
            // The same target appears under two keys of one object.
            var content = "{\"a\":{\"baref\":{\"ref\":\"" + target + "\"}},\"b\":{\"baref\":{\"ref\":\"" + target + "\"}}}";
            DataTable refs = null, contents = null;
            var persister = Fake<ICatalogPersister>.Create((name, args) =>
            {
                if (name == "SaveReferences") { refs = (DataTable)args[0]; contents = (DataTable)args[1]; }
                return null;
            }, out _);

            ReferencesProcessor.ProcessReferences(root, new List<CatalogObject> { new CatalogObject { Id = source, Content = content } },
                Configuration(DatabaseProvider.SqlServer), persister).Wait();

            // Only one link row, although the target occurs twice: one pointer per source and
            // target pair.
            var link = Assert.Single(refs.Rows.Cast<DataRow>());
            Assert.Equal(source, link["guidObjectRef"]);
            Assert.Equal(target, link["guidObjectTarget"]);
            var pointer = (Guid)link["guidPointer"];
            var saved = Assert.Single(contents.Rows.Cast<DataRow>());
            // Compression is off in this configuration, so the bytes are decoded as UTF8Text.
            var expanded = Builder().GetContentFromBytes((byte[])saved["objContent"], CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text, DatabaseProvider.SqlServer);
            // Every occurrence of the target id must have become the same pointer, and the rest of
            // the text is unchanged.
            Assert.Equal(content.Replace(target.ToString(), pointer.ToString()), expanded);
        }

        // The stored bytes must read back through the builder's rules: SQL Server by the format's encoding,
        // Oracle as big-endian UTF-16; compressed from the threshold on.
        [Theory]
        [InlineData(DatabaseProvider.SqlServer, false)]
        [InlineData(DatabaseProvider.SqlServer, true)]
        [InlineData(DatabaseProvider.Oracle, true)]
        public void ContentBytesReadBackThroughTheBuilder(DatabaseProvider provider, bool compress)
        {
            var target = Guid.NewGuid();
            // The é and ü are outside ASCII, so decoding with the wrong encoding would change
            // them.
            var text = "{\"name\":\"Caf\u00e9 \u00fcber\",\"baref\":{\"ref\":\"" + target + "\"}}";
            DataTable contents = null;
            var persister = Fake<ICatalogPersister>.Create((name, args) => { contents = (DataTable)args[1]; return null; }, out _);

            ReferencesProcessor.ProcessReferences(Guid.NewGuid(), new List<CatalogObject> { new CatalogObject { Id = Guid.NewGuid(), Content = text } },
                Configuration(provider, true, compress, 10), persister).Wait();

            // The expected format follows the compress flag: UTF8Lz4 when compressed, UTF8Text
            // otherwise.
            var format = compress ? CatalogObjectBuilder.ContentPersistenceFormat.UTF8Lz4 : CatalogObjectBuilder.ContentPersistenceFormat.UTF8Text;
            var expanded = Builder().GetContentFromBytes((byte[])contents.Rows[0]["objContent"], format, provider, true);
            // The lengths match although the target id was swapped, because a pointer GUID and the
            // target GUID both print as 36 characters.
            Assert.Equal(text.Length, expanded.Length);
            Assert.StartsWith("{\"name\":\"Caf\u00e9 \u00fcber\"", expanded);
        }

        [Fact]
        public void GetContentReferencesListsTargetsAndRejectsRepeatedObject()
        {
            var target = Guid.NewGuid();
            var obj = new CatalogObject { Id = Guid.NewGuid(), Content = "{\"baref\":{\"ref\":\"" + target + "\"}}" };
            var plain = new CatalogObject { Id = Guid.NewGuid(), Content = "{\"x\":\"" + Guid.NewGuid() + "\"}" };

            // The result maps each object id to the target ids found in that object's content.
            var result = ReferencesProcessor.GetContentReferences(Guid.NewGuid(), new List<CatalogObject> { obj, plain }, Configuration(DatabaseProvider.SqlServer));

            Assert.Equal(new[] { target }, result[obj.Id]);
            // A GUID that is not under "baref"/"ref" is not a reference, so this object maps to an
            // empty list.
            Assert.Empty(result[plain.Id]);
            // The same object listed twice is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => ReferencesProcessor.GetContentReferences(Guid.NewGuid(), new List<CatalogObject> { obj, obj }, Configuration(DatabaseProvider.SqlServer)));
        }

        // Content: pointers go back to target ids (hyphenated) or names (bare), system objects give missing names,
        // objects without links drop their expanded content; everything with content is saved.
        [Fact]
        public void ResolveContentTurnsPointersBackIntoIdsAndNames()
        {
            var root = Guid.NewGuid(); var pointer1 = Guid.NewGuid(); var pointer2 = Guid.NewGuid(); var target = Guid.NewGuid(); var systemTarget = Guid.NewGuid();
            // pointer1 is written in the hyphenated form, pointer2 as 32 bare hex digits ("N"
            // format), and Guid.Empty matches no pointer, so it must stay as written.
            var linked = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"ref\":\"" + pointer1 + "\",\"path\":\"" + pointer2.ToString("N") + "\",\"other\":\"" + Guid.Empty + "\"}" };
            var unlinked = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"x\":1}" };
            var references = new List<CatalogReference>
            {
                new CatalogReference(pointer1, linked.Id, target) { ObjName = "Customer" },
                new CatalogReference(pointer2, linked.Id, systemTarget)
            };
            // The system objects start empty; adding systemTarget to ObjectsById supplies the name
            // that pointer2's link lacks.
            var system = new SystemObjects(null, new List<CatalogObject>(), "[]", DateTime.MinValue);
            system.ObjectsById[systemTarget] = new CatalogObject { Id = systemTarget, Name = "SysEntity" };
            List<CatalogObject> saved = null;
            var persister = Fake<ICatalogPersister>.Create((name, args) =>
            {
                if (name == "GetReferencesWithObjName") return references;
                // Any call other than the reference lookup and the save fails the test.
                if (name == "SaveContentResolved") { saved = (List<CatalogObject>)args[0]; return 0; }
                throw new NotSupportedException(name);
            }, out _);

            new ContentProcessor().ResolveContent(root.ToString(), new List<CatalogObject> { linked, unlinked }, persister, CatalogObjectBuilder.ContentTypeSerializer.Text, system);

            // pointer1 becomes the target id, pointer2 becomes "SysEntity", and the empty GUID is
            // left as it was.
            Assert.Equal("{\"ref\":\"" + target + "\",\"path\":\"SysEntity\",\"other\":\"" + Guid.Empty + "\"}", linked.Content);
            Assert.True(unlinked.RemoveExpandedContent);
            // The unlinked object is marked to drop its expanded content, and its pointer content
            // is cleared.
            Assert.Null(unlinked.ContentWithReferences);
            // Both objects are saved, in the order they were given.
            Assert.Equal(new[] { linked, unlinked }, saved);
        }

        [Fact]
        public void ResolveContentWithJsonSerializerGivesJsonAndClearsText()
        {
            var pointer = Guid.NewGuid(); var target = Guid.NewGuid();
            var obj = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"ref\":\"" + pointer + "\"}" };
            var persister = Fake<ICatalogPersister>.Create((name, args) =>
                name == "GetReferencesWithObjName" ? new List<CatalogReference> { new CatalogReference(pointer, obj.Id, target) } : (object)0, out _);

            new ContentProcessor().ResolveContent(Guid.NewGuid().ToString(), new List<CatalogObject> { obj }, persister, CatalogObjectBuilder.ContentTypeSerializer.Json, null);

            Assert.Equal(target.ToString(), obj.ContentAsJson["ref"]);
            // With the JSON serializer the result is only in ContentAsJson; Content is left null.
            Assert.Null(obj.Content);
        }
    }
}
