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
    public static class Compression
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
    }
}
