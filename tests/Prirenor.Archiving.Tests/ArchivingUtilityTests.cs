using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;
using Prirenor.Archiving.DA.Json;
using Prirenor.Archiving.DateService;
using Prirenor.Archiving.QueryObjects;
using Prirenor.Archiving.QueryObjects.Log;
using Prirenor.Archiving.Threading;
using Xunit;

namespace Prirenor.Archiving.Tests
{
    public class ArchivingUtilityTests
    {
        // The property is found in the array the path selects, and a later item without it does
        // not wipe the match out.
        [Fact]
        public void ThePropertyOfAnArrayItemIsFoundByItsPath()
        {
            var json = JObject.Parse("{\"Workitems\":[{\"IdWorkitem\":1,\"Logs\":\"first\"},{\"IdWorkitem\":2}]}");

            var found = (JProperty)JsonUtil.SelectTokensArray(json, "$.Workitems", "Logs");

            Assert.Equal("first", (string)found.Value);
        }

        // An archived UTC date is read back as UTC, at the same clock time.
        [Fact]
        public void AnArchivedUtcDateKeepsItsKind()
        {
            var date = new DateConverterService().FromArchivedDate("\"2023-05-07T10:30:00.0000000Z\"");

            Assert.Equal(DateTimeKind.Utc, date.Kind);
            Assert.Equal(new DateTime(2023, 5, 7, 10, 30, 0), new DateTime(date.Ticks));
        }

        // An entry the wrapped log fails on is dropped; the entries after it are still written.
        [Fact]
        public void TheQueuedLogGoesOnAfterTheWrappedLogFails()
        {
            var target = new FailingOnceLog();
            var log = new QueuedLog(target);
            log.Start();
            var package = Guid.NewGuid();
            var second = Guid.NewGuid();

            log.LogError(package, Guid.NewGuid(), "database unavailable");
            log.LogSuccess(package, second);
            log.Stop();

            Assert.Equal(new[] { second }, target.Written);
        }

        // Units run once: a second start runs only the units added since the first.
        [Fact]
        public void EachQueuedUnitRunsOnce()
        {
            int runs = 0;
            var manager = new ProcessUnitManager<CountingUnit>(2);
            manager.Add(new CountingUnit(() => Interlocked.Increment(ref runs)));
            manager.Add(new CountingUnit(() => Interlocked.Increment(ref runs)));
            manager.StartProcess();
            manager.Add(new CountingUnit(() => Interlocked.Increment(ref runs)));

            manager.StartProcess();

            Assert.Equal(3, runs);
        }

        private sealed class CountingUnit : IProcessUnit
        {
            private readonly Action _run;
            public CountingUnit(Action run) { _run = run; }
            public void DoProcess() => _run();
        }

        private sealed class FailingOnceLog : IArchivingLog
        {
            public readonly List<Guid> Written = new List<Guid>();
            public void LogSuccess(Guid packageId, Guid caseId) => Written.Add(caseId);
            public void LogError(Guid packageId, Guid caseId, string errorMessage) => throw new InvalidOperationException(errorMessage);
            public void LogPackageSuccess(Guid packageId) { }
            public void LogPackageError(Guid packageId, string errorMessage) { }
            public void Start() { }
            public void Stop() { }
            public bool IsLogging => true;
        }
    }
}
