/*
 * Exercises the collector's local pipeline against per-test file-system folders. It covers events
 * queued by DiagnosticEvent and drained from EventQueue into a storage made by
 * EventStorageFactory, file storage rotation, the maintenance purge, the error log and its
 * background queue, and the counters monitor. Where a test changes a shared static setting such as
 * LoggingSizeLimit or PerformanceCountersEnabled, it restores the setting in a finally block so
 * later tests are unaffected. Background consumers are checked by polling with a ten-second
 * ceiling rather than by waiting on them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Prirenor.Diagnostics.Collector.Counters;
using Prirenor.Diagnostics.Collector.Errors;
using Prirenor.Diagnostics.Collector.Maintenance;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Tests
{
    /// <summary>
    /// Events and errors collected, queued and written to the file-system storage; the
    /// error-log queue into the SQLite error log; the counters monitor; the log purge.
    /// </summary>
    public class DiagnosticEventCollectionTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Init runs before each one.
        /// </summary>
        public DiagnosticEventCollectionTests()
        {
            TestEnvironment.Init();
        }

        [Fact]
        public void DiagnoseException_QueuedErrorEvent_IsWrittenToTheFileSystemStorageLog()
        {
            // Gives this test its own folder for the storage; the returned path is where the log
            // is looked for afterwards.
            string folder = TestEnvironment.UseFileSystemPath("job");

            // Queues an Error event; nothing reaches disk until the queue is drained below.
            DiagnosticEvent.DiagnoseException(new InvalidOperationException("disk full on node1"));

            EventStorage storage = EventStorageFactory.CreateStorage("FILESYSTEM", "events");
            // Dequeue returns null once the queue is empty, which ends the loop; every queued
            // event is written, not just the error.
            for (var evt = EventQueue.Dequeue(); evt != null; evt = EventQueue.Dequeue())
                storage.Write(evt);
            // The test expects the finished .log file only after Close.
            storage.Close();

            // Single fails unless exactly one log with this name pattern exists.
            string log = Directory.GetFiles(folder, "app-WEB-SID7-*.log").Single();
            // Each line holds one JSON event, and only the Error event's line is checked.
            string line = File.ReadAllLines(log).Single(l => l.Contains("\"EventType\":\"Error\""));
            Assert.Contains("disk full on node1", line);
            Assert.Contains("\"Machine\":\"node1\"", line);
        }

        /// <summary>
        /// A null type name and lower-case "filesystem" both give file storage, so matching ignores
        /// case and null falls back to the file system. The given name is kept as the storage's
        /// Name.
        /// </summary>
        [Theory]
        [InlineData(null, typeof(FileSystemEventStorage))]
        [InlineData("filesystem", typeof(FileSystemEventStorage))]
        [InlineData("EventHub", typeof(EventHubStorage))]
        public void CreateStorage_PicksTheStorageByTypeName(string typeName, Type expected)
        {
            // Points file storage at its own folder so that creating it does not touch another
            // test's files.
            TestEnvironment.UseFileSystemPath("factory");

            EventStorage storage = EventStorageFactory.CreateStorage(typeName, "hub1");

            Assert.IsType(expected, storage);
            Assert.Equal("hub1", storage.Name);
            // Closed so the storage releases its files before the next case.
            storage.Close();
        }

        [Fact]
        public void CreateStorage_UnknownTypeOrMissingCloudAssembly_Throws()
        {
            // An unrecognised type name fails with a plain Exception carrying exactly this
            // message.
            Assert.Equal("Invalid storage type name", Assert.Throws<Exception>(() => EventStorageFactory.CreateStorage("MEMORY", "x")).Message);
            // The cloud clients are loaded by name from Prirenor.Diagnostics.Collector.Cloud.
            Assert.Throws<FileNotFoundException>(() => EventStorageFactory.CreateStorage("OMS", "x"));
        }

        [Fact]
        public void FileSystemStorage_AtTheSizeLimit_RenamesTheWritingFileToLogAndStartsANewOne()
        {
            string folder = TestEnvironment.UseFileSystemPath("rotate");
            // With a 10-byte limit, "first-event" plus its newline (12 bytes) exceeds the limit,
            // so the file holding it is renamed to .log and "second" goes into a new .writing
            // file.
            TestEnvironment.Set("LoggingSizeLimit", 10L);
            try
            {
                EventStorage storage = EventStorageFactory.CreateStorage("FILESYSTEM", "events");
                storage.Write(new Serializers.Objects.ByteSerializedEvent(Encoding.UTF8.GetBytes("first-event")));
                storage.Write(new Serializers.Objects.ByteSerializedEvent(Encoding.UTF8.GetBytes("second")));

                // The rotated log holds exactly the first event followed by the newline the
                // storage appends to every event.
                Assert.Equal("first-event\n", File.ReadAllText(Directory.GetFiles(folder, "*.log").Single()));
                // The storage is not closed here, so the second event is still in its .writing
                // file.
                Assert.Single(Directory.GetFiles(folder, "*.writing"));
            }
            finally
            {
                // Restores the shared static limit (25 MiB) even when an assertion fails.
                TestEnvironment.Set("LoggingSizeLimit", 26214400L);
            }
        }

        [Fact]
        public void RunMaintenanceTasks_PurgesExpiredLogsOfThePrefixAndExpiredWarnings_UnlessLocked()
        {
            // Warnings live in the settings' own warnings folder, separate from the log folder.
            string folder = TestEnvironment.UseFileSystemPath("purge");
            string warnings = DiagnosticsSettings.WarningsFolder;
            // Touch back-dates files; for the purge below, 20000 minutes counts as expired and 10
            // minutes does not.
            string oldLog = Touch(Path.Combine(folder, "app-SCH-1.log"), 20000);
            string newLog = Touch(Path.Combine(folder, "app-SCH-2.log"), 10);
            // This file is as old as oldLog, but only files with the app- prefix are purged.
            string otherPrefix = Touch(Path.Combine(folder, "other-SCH-1.log"), 20000);
            string oldWarning = Touch(Path.Combine(warnings, Guid.NewGuid() + ".bawarn"), 20000);
            // An existing maintenance.lock, whatever its age, marks a run as already in progress.
            string lockFile = Touch(Path.Combine(folder, "maintenance.lock"), 0);

            // Another runner holds the lock: nothing is purged, and the lock is removed.
            MaintenanceTasks.RunMaintenanceTasks();
            Assert.True(File.Exists(oldLog));
            Assert.False(File.Exists(lockFile));

            // With the lock gone, the second run does the purge and removes its own lock
            // afterwards.
            MaintenanceTasks.RunMaintenanceTasks();
            Assert.False(File.Exists(oldLog));
            Assert.False(File.Exists(oldWarning));
            Assert.True(File.Exists(newLog));
            Assert.True(File.Exists(otherPrefix));
            Assert.False(File.Exists(lockFile));
        }

        [Fact]
        public void ErrorLogQueue_ConsumerRegistersTheErrorInTheSqliteErrorLog()
        {
            // A random user name lets the search below find only this test's error among entries
            // already in the log.
            string user = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);

            ErrorLogQueue.Enqueue(new ErrorLogEvent { Description = "Timeout calling service", Content = "{\"Case\":{\"CaseNumber\":\"C-42\"}}", UserName = user, Node = "node1" });

            ErrorLogItem item = null;
            // The queue's consumer writes in the background, so the log is polled every 100 ms for
            // up to ten seconds.
            for (int i = 0; i < 100 && item == null; i++)
            {
                Thread.Sleep(100);
                item = new FileSystemErrorLog().GetErrorLogs(user).SingleOrDefault();
            }
            Assert.NotNull(item);
            // The case number is taken from the nested Case.CaseNumber of the JSON content.
            Assert.Equal("C-42", item.CaseNumber);
            Assert.Equal("Timeout calling service", item.Description);
            // The pending count drops to zero once the consumer has written the error.
            Assert.Equal(0, ErrorLogQueue.PendingErrors);
        }

        [Theory]
        [InlineData("{user}", 1)]
        [InlineData("nobody {case}", 1)]
        [InlineData("{node}", 1)]
        [InlineData("quota exceeded {msg}", 1)]
        [InlineData("exceeded quota {msg}", 0)]
        public void GetErrorLogs_MatchesAnyWordInUserCaseOrNode_OrTheWholePhraseInTheMessage(string filter, int expected)
        {
            // The random tag and message make every registered value unique, so a match can only
            // come from this registration.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string msg = Guid.NewGuid().ToString("N").Substring(0, 8);
            var log = new FileSystemErrorLog();
            // The content has a top-level CaseNumber, unlike the nested one in the queue test, and
            // it is still found by the case filter. The returned id is compared with the match.
            Guid id = log.RegisterError("Mailbox quota exceeded " + msg, "{\"CaseNumber\":\"K" + tag + "\"}", null, "u" + tag, "n" + tag);

            // Placeholders in the filter become this run's values; for example, "nobody {case}"
            // becomes "nobody K" plus the tag, and one matching word is enough even though
            // "nobody" matches nothing.
            filter = filter.Replace("{user}", "u" + tag).Replace("{case}", "K" + tag).Replace("{node}", "n" + tag).Replace("{msg}", msg);
            var found = log.GetErrorLogs(filter);

            // "quota exceeded" occurs in the message in that order and matches; "exceeded quota"
            // is not a phrase of it and finds nothing, even though both words occur.
            Assert.Equal(expected, found.Count);
            if (expected == 1)
                Assert.Equal(id, found[0].Id);
        }

        [Fact]
        public void GetErrorsContent_ReadsOneOrSeveralErrorsById_AndNoneForNoIds()
        {
            var log = new FileSystemErrorLog();
            Guid first = log.RegisterError("first", "{\"a\":1}", null, "u", "n");
            Guid second = log.RegisterError("second", "{\"b\":2}", null, "u", "n");

            // GetErrorsContent takes the ids as params and returns Content as the UTF-8 bytes of
            // the stored text.
            Assert.Equal("{\"a\":1}", Encoding.UTF8.GetString(log.GetErrorsContent(first).Single().Content));
            // Two ids return both errors; their order is not relied on, hence the sort.
            Assert.Equal(new[] { "first", "second" }, log.GetErrorsContent(first, second).Select(e => e.Description).OrderBy(d => d));
            // No ids at all gives an empty result, not every error.
            Assert.Empty(log.GetErrorsContent());
            // JSON without a CaseNumber property gives "N/A".
            Assert.Equal("N/A", FileSystemErrorLog.GetCaseNumber("{\"Other\":1}"));
        }

        [Fact]
        public void CountersMonitor_StartsOnlyWhenEnabled_AndSkipsCountersOfTheOtherSourceScope()
        {
            // While counters are disabled, Start returns without starting the monitor.
            DiagnosticsSettings.PerformanceCountersEnabled = false;
            CountersMonitor.Start();
            Assert.False(CountersMonitor.IsRunning);

            DiagnosticsSettings.PerformanceCountersEnabled = true;
            try
            {
                CountersMonitor.Start();

                Assert.True(CountersMonitor.IsRunning);
                Assert.Null(CountersMonitor.StartupException);
                // The private static counters collection is read by reflection; it stays empty
                // because every counter in this environment belongs to the other source scope and
                // is skipped.
                var counters = (System.Collections.ICollection)typeof(CountersMonitor).GetField("counters", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Equal(0, counters.Count);
            }
            finally
            {
                // The monitor thread ends on its next pass.
                DiagnosticsSettings.PerformanceCountersEnabled = false;
            }
        }

        /// <summary>
        /// Writes a one-character file and sets its last-write time minutesOld minutes in the past,
        /// in local time, then returns the path for the assertions.
        /// </summary>
        private static string Touch(string path, double minutesOld)
        {
            File.WriteAllText(path, "x");
            File.SetLastWriteTime(path, DateTime.Now.AddMinutes(-minutesOld));
            return path;
        }
    }
}
