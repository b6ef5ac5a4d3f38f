using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace PrireNor.Commons
{
    /// <summary>
    /// Compresses text into a zip archive holding one entry, and reads it back. Callers recognise
    /// compressed data by the zip local file header ("PK\x03\x04") at its start.
    /// </summary>
    public static partial class Compression
    {
        private const string EntryName = "data";

        public static byte[] CompressString(string text, Encoding encoding)
        {
            using (var stream = new MemoryStream())
            {
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
                using (var entry = archive.CreateEntry(EntryName).Open())
                {
                    var bytes = encoding.GetBytes(text);
                    entry.Write(bytes, 0, bytes.Length);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the first entry of the archive, whatever its name.
        /// </summary>
        public static string DecompressString(byte[] data, Encoding encoding)
        {
            using (var archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
            using (var reader = new StreamReader(archive.Entries.First().Open(), encoding))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// A named buffer: one entry of a zip archive.
        /// </summary>
        public class CNameBufferValue
        {
            public string Name { get; set; }

            public byte[] BufferValue { get; set; }
        }

        /// <summary>
        /// Writes the zip archive <paramref name="zipFileName"/> (replacing it) with the given files,
        /// each stored under its own file name.
        /// </summary>
        public static void CompressFile(string zipFileName, params string[] files)
        {
            using (var stream = new FileStream(zipFileName, FileMode.Create, FileAccess.Write))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                {
                    using (var entry = archive.CreateEntry(Path.GetFileName(file)).Open())
                    using (var source = File.OpenRead(file))
                    {
                        source.CopyTo(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Reads every file entry of the zip archive in the stream into a named buffer, in archive order.
        /// </summary>
        public static CNameBufferValue[] ReadZipStreamToBuffer(Stream zipStream)
        {
            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read, true))
            {
                return archive.Entries.Where(entry => !string.IsNullOrEmpty(entry.Name)).Select(entry =>
                {
                    using (var source = entry.Open())
                    using (var buffer = new MemoryStream())
                    {
                        source.CopyTo(buffer);
                        return new CNameBufferValue { Name = entry.FullName, BufferValue = buffer.ToArray() };
                    }
                }).ToArray();
            }
        }
    }
}
