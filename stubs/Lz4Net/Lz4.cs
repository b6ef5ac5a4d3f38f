// Stand-in for Lz4Net.Lz4 of the Lz4.Net package (not served by NuGet). Layout of a compressed
// buffer here: the original length as a little-endian 32-bit integer, then one LZ4 block. The
// block coding is handed on to K4os.Compression.LZ4.
using System;

namespace Lz4Net
{
    public static class Lz4
    {
        private const int HeaderLength = sizeof(int);

        public static byte[] CompressBytes(byte[] data)
        {
            var target = new byte[HeaderLength + K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(data.Length)];
            BitConverter.GetBytes(data.Length).CopyTo(target, 0);
            int length = K4os.Compression.LZ4.LZ4Codec.Encode(data, 0, data.Length, target, HeaderLength, target.Length - HeaderLength);
            Array.Resize(ref target, HeaderLength + length);
            return target;
        }

        public static byte[] DecompressBytes(byte[] data)
        {
            if (data == null || data.Length < HeaderLength) throw new ArgumentException("data is not an Lz4 buffer");
            var result = new byte[BitConverter.ToInt32(data, 0)];
            int length = K4os.Compression.LZ4.LZ4Codec.Decode(data, HeaderLength, data.Length - HeaderLength, result, 0, result.Length);
            if (length != result.Length) throw new ArgumentException("data is not an Lz4 buffer or has been corrupted");
            return result;
        }
    }
}
