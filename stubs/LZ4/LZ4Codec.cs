// Stand-in for LZ4.LZ4Codec of the lz4net package (not served by NuGet). Keeps the
// Wrap/Unwrap layout (two little-endian 32-bit lengths, original then stored, followed by the
// LZ4 block, or by the raw bytes when compression does not shrink them) and hands the block
// coding on to K4os.Compression.LZ4.
using System;

namespace LZ4
{
    /// <summary>
    /// Wrap clamps inputLength to the bytes after inputOffset and keeps the bytes raw when coding
    /// does not shrink them. So Unwrap copies whenever the stored length is at least the original,
    /// and otherwise decodes, demanding exactly the original length back. For example, 100 bytes
    /// coded into 60 give a header of 100 and 60, then 60 block bytes.
    /// </summary>
    public static class LZ4Codec
    {
        private const int WRAP_OFFSET_0 = 0;
        private const int WRAP_OFFSET_4 = sizeof(int);
        private const int WRAP_LENGTH = 2 * sizeof(int);

        public static byte[] Wrap(byte[] inputBuffer, int inputOffset, int inputLength)
        {
            inputLength = Math.Min(inputBuffer.Length - inputOffset, inputLength);
            if (inputLength < 0) throw new ArgumentException("inputBuffer size of inputLength is invalid");
            if (inputLength == 0) return new byte[WRAP_LENGTH];

            var outputBuffer = new byte[K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(inputLength)];
            var outputLength = K4os.Compression.LZ4.LZ4Codec.Encode(inputBuffer, inputOffset, inputLength, outputBuffer, 0, outputBuffer.Length);

            byte[] result;
            if (outputLength >= inputLength || outputLength <= 0)
            {
                result = new byte[inputLength + WRAP_LENGTH];
                Poke4(result, WRAP_OFFSET_0, (uint)inputLength);
                Poke4(result, WRAP_OFFSET_4, (uint)inputLength);
                Buffer.BlockCopy(inputBuffer, inputOffset, result, WRAP_LENGTH, inputLength);
            }
            else
            {
                result = new byte[outputLength + WRAP_LENGTH];
                Poke4(result, WRAP_OFFSET_0, (uint)inputLength);
                Poke4(result, WRAP_OFFSET_4, (uint)outputLength);
                Buffer.BlockCopy(outputBuffer, 0, result, WRAP_LENGTH, outputLength);
            }
            return result;
        }

        public static byte[] Unwrap(byte[] inputBuffer, int inputOffset = 0)
        {
            var inputLength = inputBuffer.Length - inputOffset;
            if (inputLength < WRAP_LENGTH) throw new ArgumentException("inputBuffer size is invalid");

            var outputLength = (int)Peek4(inputBuffer, inputOffset + WRAP_OFFSET_0);
            inputLength = (int)Peek4(inputBuffer, inputOffset + WRAP_OFFSET_4);
            if (inputLength > inputBuffer.Length - inputOffset - WRAP_LENGTH)
                throw new ArgumentException("inputBuffer size is invalid or has been corrupted");

            byte[] result;
            if (inputLength >= outputLength)
            {
                result = new byte[inputLength];
                Buffer.BlockCopy(inputBuffer, inputOffset + WRAP_LENGTH, result, 0, inputLength);
            }
            else
            {
                result = new byte[outputLength];
                var decoded = K4os.Compression.LZ4.LZ4Codec.Decode(inputBuffer, inputOffset + WRAP_LENGTH, inputLength, result, 0, outputLength);
                if (decoded != outputLength) throw new ArgumentException("LZ4 block is corrupted");
            }
            return result;
        }

        private static void Poke4(byte[] buffer, int offset, uint value)
        {
            buffer[offset + 0] = (byte)value;
            buffer[offset + 1] = (byte)(value >> 8);
            buffer[offset + 2] = (byte)(value >> 16);
            buffer[offset + 3] = (byte)(value >> 24);
        }

        private static uint Peek4(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24));
        }
    }
}
