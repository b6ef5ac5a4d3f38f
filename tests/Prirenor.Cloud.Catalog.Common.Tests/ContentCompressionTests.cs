/*
 * Round-trips repeated JSON through Compressor and back through
 * CatalogObjectBuilder.GetContentFromBytes, encoding the bytes per database provider.
 */
using System.Linq;
using System.Text;
using Prirenor.Cloud.Catalog.Common.Compression;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Xunit;

namespace Prirenor.Cloud.Catalog.Common.Tests
{
    public class ContentCompressionTests
    {
        [Theory]
        [InlineData(DatabaseProvider.SqlServer)]
        [InlineData(DatabaseProvider.Oracle)]
        public void Lz4StoredContentReadsBackPerProvider(DatabaseProvider provider)
        {
            // A hundred copies of one small object make highly repetitive text, so the compressed
            // bytes must come out shorter than the character count.
            var content = string.Concat(Enumerable.Repeat("{\"name\":\"catalog object\",\"value\":42}", 100));
            // SQL Server stores UTF8Lz4 as UTF-8 bytes, Oracle always as big-endian UTF-16.
            var encoding = provider == DatabaseProvider.Oracle ? Encoding.BigEndianUnicode : Encoding.UTF8;
            var stored = Compressor.Compress(encoding.GetBytes(content));

            var builder = new CatalogObjectBuilder(new CatalogObjectBuilder.Options());
            var read = builder.GetContentFromBytes(stored, CatalogObjectBuilder.ContentPersistenceFormat.UTF8Lz4, provider);

            Assert.True(stored.Length < content.Length);
            Assert.Equal(content, read);
        }
    }
}
