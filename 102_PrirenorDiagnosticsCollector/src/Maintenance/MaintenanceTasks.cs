/*
 * Deletes old log and warning files under a lock file. RunMaintenanceTasks creates
 * maintenance.lock next to the log files, purges both folders, then deletes the lock. PurgeFiles
 * removes files that match a prefix and extension and are older than the retention time.
 */
using System.Threading.Tasks;
using System.IO;

namespace Prirenor.Diagnostics.Collector.Maintenance
{
    public class MaintenanceTasks
    {
        public static Task TrigerMaintenanceTask()
        {
            return Task.Run(() => RunMaintenanceTasks());
        }

        public static void RunMaintenanceTasks()
        {
            string FolderName = Path.GetDirectoryName(DiagnosticsSettings.FileSystemPath);
            string Prefix = Path.GetFileName(DiagnosticsSettings.FileSystemPath);
            string LockFilePath = Path.Combine(FolderName, "maintenance.lock");

            try
            {
                // CreateNew throws an IOException if the lock file already exists, so an
                // overlapping run skips the purge and goes to the catch.
                using (new FileStream(LockFilePath, FileMode.CreateNew, FileAccess.Write))
                {
                    PurgeFiles(FolderName, Prefix, ".log");
                    PurgeFiles(DiagnosticsSettings.WarningsFolder, string.Empty, ".bawarn");
                }
                File.Delete(LockFilePath);
            }
            catch (IOException)
            {
                try {
                    File.Delete(LockFilePath);
                } catch (IOException) {}               
            }
        }

        public static void PurgeFiles(string folderPath, string prefix, string extension)
        {
            DirectoryInfo info = new DirectoryInfo(folderPath);
            // With FileSystemPath C:\logs\app the log pattern is app*.log in C:\logs; warnings use
            // *.bawarn because their prefix is empty.
            foreach (FileInfo file in info.GetFiles(prefix + '*' + extension))
            {
                // LogRetentionTime is read as minutes, measured from each file's last write time.
                if ((System.DateTime.Now.Subtract(file.LastWriteTime).TotalMinutes) > DiagnosticsSettings.LogRetentionTime)
                {
                    file.Delete();
                }
            }

        }
    }
}
