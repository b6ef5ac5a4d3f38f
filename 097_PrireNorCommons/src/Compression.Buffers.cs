using System.IO;
using System.IO.Compression;

namespace PrireNor.Commons
{
    /// <summary>
    /// Buffer helpers of Compression: named buffers packed into one zip archive in memory, and back.
    /// </summary>
    public static partial class Compression
    {
        /// <summary>
        /// Writes each buffer as an entry of a zip archive, under its name, in the given order.
        /// </summary>
        public static byte[] CompressBinaryBuffers(CNameBufferValue[] buffers)
        {
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (var buffer in buffers)
                    {
                        using (var entry = archive.CreateEntry(buffer.Name).Open())
                        {
                            entry.Write(buffer.BufferValue, 0, buffer.BufferValue.Length);
                        }
                    }
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads back the named buffers of an archive CompressBinaryBuffers wrote, in archive order.
        /// </summary>
        public static CNameBufferValue[] DecompressBinaryBuffers(byte[] data)
        {
            return ReadZipStreamToBuffer(new MemoryStream(data));
        }
    }
}
