using System.IO;
using System.IO.Compression;

namespace PrireNor.Commons
{
    /// <summary>
    /// File helpers of Compression: writing a buffer to disk and extracting a zip archive into a folder.
    /// </summary>
    public static partial class Compression
    {
        /// <summary>
        /// Creates the directory (and its parents) when it does not exist yet.
        /// </summary>
        public static void EnsureDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Writes the buffer to the file, replacing it.
        /// </summary>
        public static void WriteByteBufferToFile(string fileName, byte[] buffer)
        {
            File.WriteAllBytes(fileName, buffer);
        }

        /// <summary>
        /// Extracts every entry of the zip archive into the directory, keeping the entry paths and
        /// replacing files already there.
        /// </summary>
        public static void UnzipFileToDirectory(string zipFileName, string directory)
        {
            EnsureDirectory(directory);
            using (var stream = File.OpenRead(zipFileName))
            {
                foreach (var entry in ReadZipStreamToBuffer(stream))
                {
                    var target = Path.Combine(directory, entry.Name);
                    EnsureDirectory(Path.GetDirectoryName(target));
                    WriteByteBufferToFile(target, entry.BufferValue);
                }
            }
        }
    }
}
