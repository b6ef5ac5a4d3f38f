using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Cache;
using PrireNor.Log.Extended;
using PrireNor.Log.Loggers.Extended;
using Prirenor.DA;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.ExtendedLog;
using Prirenor.Settings;
using Xunit;

// The cache manager, the settings and the service locator are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Log.Extended.Tests
{
    public class LogExtendedTests : IDisposable
    {
        private sealed class RecordingExtendedLog : ExtendedLogService
        {
            public readonly List<KeyValuePair<int, string>> Written = new List<KeyValuePair<int, string>>();
            public void AddToExtendedLog(int idCase, string contentLog) { Written.Add(new KeyValuePair<int, string>(idCase, contentLog)); }
            public void DeleteExtendedLogIdCase(int idCase) { }
            public List<ExtendedLogInfo> GetExtendedLog(int idCase) { return null; }
            public List<ExtendedLogInfo> GetExtendedLogInfoQueryResult() { return null; }
        }

        public LogExtendedTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "PROVIDERTYPE", "Oracle" }, { "DSNDB", "Data Source=orcl;User ID=app;Password=pw" } });
            CConfiguration.Reset();
            CCacheManager.RegisterOperationCache();
        }

        public void Dispose()
        {
            CCacheManager.TerminateOperationCache();
            XPathLog.stopLog(false);
        }

        private static List<KeyValuePair<int, string>> WithRecorder(Action action)
        {
            var recorder = new RecordingExtendedLog();
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterInstance<ExtendedLogService>(recorder);
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    action();
                }
                finally
                {
                    ServiceLocatorInstance.Instance.Injector = null;
                }
            }
            return recorder.Written;
        }

        // Job (extended log of a sub-process exit): the operation's log from the case's
        // parentProcess tag on is saved for the case, renamed to doWorkItem and wrapped in a
        // ProcessButton element, when the case is marked for extended logging.
        [Fact]
        public void LogExitSub_SavesCasePartRenamedAndWrapped()
        {
            CCacheManager.GlobalCache.Add("TST", "71", true);
            var written = WithRecorder(() =>
            {
                ExtendedLog.Start("root", "r");
                ExtendedLog.Start("parentProcess processId=\"71\"", "x");
                ExtendedLog.End("parentProcess");
                ExtendedLog.logExitSub(71);
            });

            var entry = Assert.Single(written);
            Assert.Equal(71, entry.Key);
            Assert.StartsWith("<ProcessButton><doWorkItem processId=\"71\">x\t<duration>", entry.Value);
            Assert.EndsWith("</doWorkItem></ProcessButton>", entry.Value);
        }

        // A case that is not marked for extended logging gets nothing written.
        [Fact]
        public void LogSub_CaseNotMarked_WritesNothing()
        {
            var written = WithRecorder(() =>
            {
                ExtendedLog.Start("createProcessInstance processId=\"72\"", "x");
                ExtendedLog.logSub(72);
            });
            Assert.Empty(written);
        }

        // Work-item events nest: a second start for a work item still open closes the first, and
        // the case log is written only once every opened tag is closed.
        [Fact]
        public void End_WritesOnlyBalancedLog()
        {
            CCacheManager.GlobalCache.Add("TST", "73", true);
            var written = WithRecorder(() =>
            {
                ExtendedLog.Start("case", "");
                ExtendedLog.StartEvent("task", "id=\"1\"", "", 5);
                ExtendedLog.StartEvent("task", "id=\"2\"", "", 5);
                ExtendedLog.EndEvent("task", 5);
                ExtendedLog.Start("inner", "");
                ExtendedLog.End("inner", 73);
                ExtendedLog.End("case", 73);
            });

            var entry = Assert.Single(written);
            Assert.Equal(2, entry.Value.Split(new[] { "</logItem>" }, StringSplitOptions.None).Length - 1);
            Assert.EndsWith("</case>", entry.Value);
        }

        // XPath change log: only changed values (or forced form values) reach the database when
        // saved; an unchanged value is skipped and the save does not touch the table. No database
        // is reachable here, so reaching it shows as the save's LogExtendedException.
        [Theory]
        [InlineData("a", "a", false, false)]
        [InlineData("a", "b", false, true)]
        [InlineData(null, null, false, true)]
        [InlineData("a", "a", true, true)]
        public void SaveLog_WritesOnlyChangedValues(string oldValue, string newValue, bool forced, bool written)
        {
            XPathLog.startWorkItem(9);
            XPathLog.logXPath("Customer", 4, "Customer.Name", oldValue, newValue, forced);
            var error = Record.Exception(() => XPathLog.saveLog());
            if (written)
                Assert.IsType<Prirenor.DA.Exceptions.ProviderException>(Assert.IsType<LogExtendedException>(error).InnerException);
            else
                Assert.Null(error);
        }

        // Stopping the XPath log applies to the whole process: nothing is logged until restarted.
        [Fact]
        public void StopLog_NothingLogged()
        {
            XPathLog.stopLog(true);
            Assert.True(XPathLog.logIsStopped());
            XPathLog.logXPath("Customer", 4, "Customer.Name", "a", "b", false);
            Assert.Null(Record.Exception(() => XPathLog.saveLog()));
        }
    }
}
