/*
 * Checks that a system metadata resource whose bytes begin with the UTF-8 byte-order mark is still
 * turned into catalog objects by FilesToCatalogObjectsConverter. Each test instance writes its own
 * temporary definition file naming only the Language type at version 0. A settings reader that
 * answers only the repository file key points FileDefinitionRepository at that file, and Dispose
 * deletes it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Prirenor.Catalog.Client.CatalogQL.Serialization;
using Prirenor.Catalog.Server.SystemMetadata.Converter;
using Prirenor.Catalog.Server.SystemMetadata.Entities;
using Prirenor.Catalog.Tags;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Catalog.Server.Tests
{
    public class SystemMetadataFileTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), "SystemMetadataFile-" + Guid.NewGuid() + ".json");

        public SystemMetadataFileTests()
        {
            // The converter needs a definition for the resource's type, so the file names Language
            // even though it declares no tags.
            File.WriteAllText(_file, @"[ { ""type"": ""Language"", ""version"": 0 } ]");
        }

        public void Dispose()
        {
            File.Delete(_file);
        }

        // A system metadata file saved with a byte-order mark is read whole.
        [Fact]
        public void ASystemMetadataFileWithAByteOrderMarkIsConverted()
        {
            var id = Guid.NewGuid();
            var json = "[ { \"id\": \"" + id + "\", \"name\": \"English\", \"type\": \"Language\", \"content\": {} } ]";
            var resource = new SystemMetadataResource
            {
                nameResource = "Language",
                bytes = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(json)).ToArray()
            };
            var converter = new FilesToCatalogObjectsConverter(new JsonQueryResultDeserializer(), new FileDefinitionRepository(new FileSettings(_file)));

            var objects = converter.Convert(resource, Guid.NewGuid());

            // Assert.Single fails unless exactly one object comes out, and its Id must be the one
            // written in the JSON.
            Assert.Equal(id, Assert.Single(objects).Id);
        }

        private class FileSettings : ISettingsReader
        {
            private readonly string _file;
            public FileSettings(string file) { _file = file; }
            /// <summary>
            /// Every key other than RepositoryFileNameKey gets null.
            /// </summary>
            public string GetSetting(string key) { return key == FileDefinitionRepository.RepositoryFileNameKey ? _file : null; }
        }
    }
}
