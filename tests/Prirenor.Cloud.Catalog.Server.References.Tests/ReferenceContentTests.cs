/*
 * Two more reference tests, using fake persisters and configurations whose callbacks answer by
 * member name. ResolveContent runs with the JSON serializer over a linked and an unlinked object.
 * ProcessReferences gets an object that has only ContentWithReferences, and the test checks what
 * reaches the persister in the reference and content tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Server.Common;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.References.Tests
{
    public class ReferenceContentTests
    {
        // With the JSON serializer an object without links keeps its content as JSON, and a hex
        // run that only looks like part of a GUID stays as written.
        [Fact]
        public void ResolveContentWithJsonSerializerKeepsUnlinkedContentAndHexRuns()
        {
            var pointer = Guid.NewGuid(); var target = Guid.NewGuid();
            // "1234567812341234" is sixteen hex digits, as many as the first three groups of a
            // GUID, and must come through unchanged.
            var linked = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"ref\":\"" + pointer + "\",\"code\":\"1234567812341234\"}" };
            var unlinked = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"x\":1}" };
            var persister = Fake<ICatalogPersister>.Create((name, args) =>
                name == "GetReferencesWithObjName" ? new List<CatalogReference> { new CatalogReference(pointer, linked.Id, target) } : (object)0, out _);

            // No system objects are passed; the only reference resolves to a target id, so no name
            // lookup is needed.
            new ContentProcessor().ResolveContent(Guid.NewGuid().ToString(), new List<CatalogObject> { linked, unlinked }, persister, CatalogObjectBuilder.ContentTypeSerializer.Json, null);

            Assert.Equal(target.ToString(), linked.ContentAsJson["ref"]);
            Assert.Equal("1234567812341234", linked.ContentAsJson["code"]);
            // The unlinked number is read back through ContentAsJson as the string "1".
            Assert.Equal("1", unlinked.ContentAsJson["x"]);
        }

        // An object that comes with its pointer form only (no plain content) is saved like any other.
        [Fact]
        public void ProcessReferencesSavesAnObjectGivenOnlyWithReferences()
        {
            var target = Guid.NewGuid();
            var obj = new CatalogObject { Id = Guid.NewGuid(), ContentWithReferences = "{\"baref\":{\"ref\":\"" + target + "\"}}" };
            DataTable refs = null, contents = null;
            // Every persister call keeps its first two arguments as the reference and content
            // tables; the save is the call expected here.
            var persister = Fake<ICatalogPersister>.Create((name, args) => { refs = (DataTable)args[0]; contents = (DataTable)args[1]; return null; }, out _);
            var configuration = Fake<ICatalogConfiguration>.Create((name, args) =>
                name == "get_Provider" ? DatabaseProvider.SqlServer : name == "get_CompressionThreshold" ? (object)1000 : false, out _);

            ReferencesProcessor.ProcessReferences(Guid.NewGuid(), new List<CatalogObject> { obj }, configuration, persister).Wait();

            Assert.Equal(target, Assert.Single(refs.Rows.Cast<DataRow>())["guidObjectTarget"]);
            // The content row holds bytes, so the content was encoded before it was saved.
            Assert.IsType<byte[]>(Assert.Single(contents.Rows.Cast<DataRow>())["objContent"]);
        }
    }
}
