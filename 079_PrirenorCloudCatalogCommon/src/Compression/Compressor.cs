/*
 * Compresses byte arrays with LZ4Codec.Wrap, and Decompress restores them from that wrapped form
 * with LZ4Codec.Unwrap.
 */
using LZ4;

namespace Prirenor.Cloud.Catalog.Common.Compression
{
    public class Compressor
    {
        public static byte[] Compress(byte[] content)
        {
            return LZ4Codec.Wrap(content, 0, content.Length);
        }

        public static byte[] Decompress(byte[] buffer)
        {
            return LZ4Codec.Unwrap(buffer, 0); 
        }
    }
}
