/*
 * Runs extended-log calls inside an operation cache that the constructor registers and Dispose
 * terminates; xUnit builds a fresh instance for each test, so each test gets its own cache.
 * ExtendedLogService is resolved through the service locator to a recorder that keeps only the
 * case ids written, so an empty list shows nothing reached the log.
 */
using System;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.Log.Extended;
using PrireNor.Log.Loggers.Extended;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.ExtendedLog;
using Xunit;

namespace PrireNor.Log.Extended.Tests
{
    public class SubProcessLogTests : IDisposable
    {
        private sealed class RecordingExtendedLog : ExtendedLogService
        {
            public readonly List<int> Written = new List<int>();
            public void AddToExtendedLog(int idCase, string contentLog) { Written.Add(idCase); }
            public void DeleteExtendedLogIdCase(int idCase) { }
            public List<ExtendedLogInfo> GetExtendedLog(int idCase) { return null; }
            public List<ExtendedLogInfo> GetExtendedLogInfoQueryResult() { return null; }
        }

        public SubProcessLogTests()
        {
            CCacheManager.RegisterOperationCache();
        }

        public void Dispose()
        {
            CCacheManager.TerminateOperationCache();
        }

        // A case marked for extended logging whose creation or parent tag is not in this
        // operation's log: entering and leaving the sub-process goes on and writes nothing.
        [Fact]
        public void SubProcessWithoutItsTagInTheLogWritesNothing()
        {
            // This global entry for case 74 is the extended-logging mark the test's comment
            // describes, and the finally block removes it so later tests start without it.
            CCacheManager.GlobalCache.Add("TST", "74", true);
            var recorder = new RecordingExtendedLog();
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterInstance<ExtendedLogService>(recorder);
                // ExtendedLog finds its service through the locator, so the locator must point
                // here before Start; it is reset to null in finally so the recorder does not stay
                // in place for later tests.
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    ExtendedLog.Start("root", "r");
                    ExtendedLog.logSub(74);
                    ExtendedLog.logExitSub(74);
                }
                finally
                {
                    ServiceLocatorInstance.Instance.Injector = null;
                    CCacheManager.GlobalCache.Remove("TST", "74");
                }
            }
            Assert.Empty(recorder.Written);
        }
    }
}
