/*
 * Checks that a directory exists and can be written to by creating a small probe file in it,
 * writing to it, and deleting it; any failure is reported as false instead of being thrown.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;

namespace Prirenor.Diagnostics.Collector.Health
{
    /// <summary>
    /// Encapsulates the file system availability check.
    /// </summary>
    public class FileSystemTest : IAvailabilityTest
    {
        private String filesystempath;

        #region IAvailabilityTest Implementation

        public String Name
        {
            get { return "FILESYSTEM";  }
        }

        public String Details
        {
            get { return String.Format("Path:{0}", filesystempath); }
        }

        public FileSystemTest(String fileSystemPath)
        {
            filesystempath = fileSystemPath;
        }

        public Boolean IsAvailable()
        {
            // A missing directory fails at once without touching the disk.
            if (!Directory.Exists(filesystempath))
                return false;
            try
            {
                // The name holds the managed thread id and a timestamp, so checks running at the
                // same moment on different threads write different files.
                String filePath = Path.Combine(filesystempath, "testfile_" +
                                Thread.CurrentThread.ManagedThreadId.ToString() +
                                "_" +
                                DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss_hhhh"));
                FileStream file = File.Create(filePath);
                byte[] texto = System.Text.Encoding.Default.GetBytes("file system test");
                file.Write(texto, 0, texto.Length);
                file.Close();
                File.Delete(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
