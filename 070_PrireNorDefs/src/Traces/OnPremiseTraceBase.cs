/*
 * File trace strategy that appends one line per entry to the file at path plus fileName, creating
 * the folder first if it is missing.
 */
using System;
using System.IO;
using System.Threading;

using Prirenor.Settings;

namespace PrireNor.Defs.Traces
{
    public class OnPremiseTraceBase<T> : TraceStrategyBase<T> where T : TracePropertiesBase, new()
    {
        /// <summary>
        /// The lock belongs to one instance, so it orders writes only through this strategy object.
        /// FileShare.None still blocks any other opener of the same file.
        /// </summary>
        private ReaderWriterLockSlim _writerLockSlim = new ReaderWriterLockSlim();

        public override void Trace(string path, string fileName, string data)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            try
            {
                _writerLockSlim.EnterWriteLock();
                using (var fstream = new FileStream(CPathManager.CombinePath(path, fileName),
                    FileMode.Append,
                    FileAccess.Write,
                    FileShare.None))
                {
                    using (var writer = new StreamWriter(fstream))
                    {
                        writer.WriteLine(data);
                    }
                }
            }
            catch (Exception)
            {
                // Any write failure, including the file being held by another writer, drops the
                // entry without reporting it, and the finally block still releases the lock.
                return;
            }
            finally
            {
                _writerLockSlim.ExitWriteLock();
            }
        }
    }
}
