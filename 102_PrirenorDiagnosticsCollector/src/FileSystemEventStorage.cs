/*
 * Appends serialized events to a local ".writing" file, each followed by
 * DiagnosticsSettings.BreakBytes. The file name is built from the settings path, the source type
 * prefix, the source ID and the time the file was opened. Before each write, Write checks whether
 * the file has reached LoggingSizeLimit bytes or is older than LoggingTime minutes. If so, it
 * closes the file, renames it to ".log" and opens a new one. Close does the same rename once at
 * the end. All stream swaps and writes inside Write happen under the sync lock.
 */
using System.IO;
using Prirenor.Diagnostics.Collector.Serializers.Objects;

namespace Prirenor.Diagnostics.Collector
{
    internal class FileSystemEventStorage : EventStorage
    {
        
        /// <summary>
        /// Bytes written to the current file, counting each event plus its break bytes; it is reset
        /// to 0 whenever a new file is opened.
        /// </summary>
        long currentSize;
        FileStream writer;
        /// <summary>
        /// Time the current file was opened. It appears in the file name at one-second precision
        /// and drives the LoggingTime check.
        /// </summary>
        System.DateTime lasttime = System.DateTime.Now;
        readonly object sync = new object();

        internal FileSystemEventStorage(string storageName) : base(storageName)
        {
            // The name has the form
            // <FileSystemPath>-<SourceTypePrefix>-SID<SourceID>-yyyy-MM-dd-HH-mm-ss.writing, and
            // FileMode.Create overwrites any file already using that name.
            this.writer = new FileStream(DiagnosticsSettings.FileSystemPath + "-" + DiagnosticsSettings.SourceTypePrefix + "-SID" + DiagnosticsSettings.SourceID + "-"
                + lasttime.ToString("yyyy-MM-dd-HH-mm-ss") + ".writing", FileMode.Create, FileAccess.Write);
        }

        internal override void Write(SerializedEvent bytestowrite)
        {
            
            // Both limits are checked before writing, so the event that crosses LoggingSizeLimit
            // still goes into the old file and the next call rotates. For example, with a limit of
            // 1000, a current size of 990 and a 20-byte event plus a 2-byte break, the event is
            // written, the size becomes 1012, and the next Write rotates.
            lock (sync)
            if (currentSize >= DiagnosticsSettings.LoggingSizeLimit || System.DateTime.Now.Subtract(lasttime).TotalMinutes > DiagnosticsSettings.LoggingTime)
            {
                var filename = writer.Name;
                var newname = System.IO.Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".log");
                writer.Close();
                try
                {
                    // A failed rename is swallowed, so the closed file keeps its ".writing" name
                    // and rotation carries on with a new file.
                    System.IO.File.Move(filename, newname);
                }
                catch { }
                currentSize = 0;
                // A rotation within the second of the previous open takes the next second, so the
                // new file never gets the name just renamed to ".log".
                lasttime = System.DateTime.Now < lasttime.AddSeconds(1) ? lasttime.AddSeconds(1) : System.DateTime.Now;
                writer = new FileStream(DiagnosticsSettings.FileSystemPath + "-" + DiagnosticsSettings.SourceTypePrefix + "-SID" + DiagnosticsSettings.SourceID + "-" +
                    lasttime.ToString("yyyy-MM-dd-HH-mm-ss") + ".writing", System.IO.FileMode.Create, System.IO.FileAccess.Write);
            }
            // Rotation above runs under the same lock, so the stream is swapped by one writer at
            // a time.
            lock (sync)
            {
                try
                {
                    writer.Write(bytestowrite.GetValue<byte[]>(), 0, bytestowrite.GetValue<byte[]>().Length);
                    writer.Write(DiagnosticsSettings.BreakBytes, 0, DiagnosticsSettings.BreakBytes.Length);
                    currentSize += bytestowrite.GetValue<byte[]>().Length + DiagnosticsSettings.BreakBytes.Length;
                }
                catch (System.ObjectDisposedException)
                {
                    // If the stream was already disposed, a new file is opened with the current
                    // time. The event whose write failed is not retried.
                    currentSize = 0;
                    lasttime = System.DateTime.Now;
                    writer = new System.IO.FileStream(DiagnosticsSettings.FileSystemPath + "-" + DiagnosticsSettings.SourceTypePrefix + "-SID" + DiagnosticsSettings.SourceID + "-" +
                        lasttime.ToString("yyyy-MM-dd-HH-mm-ss") + ".writing", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                }
            }
        }

        /// <summary>
        /// The rename here is not wrapped in a try, so a failing File.Move, for example when the
        /// ".log" name already exists, reaches the caller.
        /// </summary>
        internal override void Close()
        {
            var filename = writer.Name;
            var newname = System.IO.Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename) + ".log");
            writer.Close();
            System.IO.File.Move(filename, newname);
        }

    }
}
