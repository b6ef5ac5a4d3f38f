/*
 * Keeps serialized events in a named shared-memory region of 20 MiB (20971520 bytes). Each event
 * is followed by BreakBytes. When the next event would not fit, writing wraps back to offset 0, so
 * the oldest data is overwritten ring-fashion.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using Prirenor.Diagnostics.Collector.Serializers.Objects;

namespace Prirenor.Diagnostics.Collector
{              
    internal class MMFEventStorage : EventStorage
    {
        MemoryMappedFile mmf;
        MemoryMappedViewStream stream;

        internal MMFEventStorage(string storageName, EventSerializer serializer) : base(storageName)
        {
            // CreateNew throws if a mapping with this name already exists.
            mmf = MemoryMappedFile.CreateNew(storageName, 20971520);
            stream = mmf.CreateViewStream();
        }

        internal override void Write(SerializedEvent bytestowrite)
        {
            lock (stream)
            {
                // The fit check reserves 2 bytes for the separator. For example, at position
                // 20971500 a 30-byte event would end past 20971520, so writing restarts at offset
                // 0.
                if (stream.Position + bytestowrite.GetValue<byte[]>().Length + 2 > stream.Length)
                    stream.Seek(0, SeekOrigin.Begin);

                stream.Write(bytestowrite.GetValue<byte[]>(), 0, bytestowrite.GetValue<byte[]>().Length);
                stream.Write(DiagnosticsSettings.BreakBytes, 0, DiagnosticsSettings.BreakBytes.Length);
            }
        }

        /// <summary>
        /// The view is closed before the mapping that backs it is disposed.
        /// </summary>
        internal override void Close()
        {
            stream.Close();
            mmf.Dispose();
        }

    }
}
