using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Metadata.Configuration;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Xunit;

// The settings, the data provider factory, the service locator and the scheduler name are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Scheduler.Services.Tests
{
    /// <summary>
    /// The scheduler service's surroundings: settings of a local installation under a temp folder, the SQL
    /// Server provider answered by FakeDatabase, and the services the host asks the locator for (event log,
    /// business environment, PrirenorInfo) answered here; the event log entries are kept.
    /// </summary>
    internal static class Env
    {
        public const string ServiceName = "SchTest";
        public static readonly string WorkingPath = Path.Combine(Path.GetTempPath(), "prirenor-041-tests");
        public static readonly List<string> EventLog = new List<string>();
        public static string SchedulerVersion = "1";

        public static FakeDatabase Start()
        {
            Directory.CreateDirectory(WorkingPath);
            var db = FakeDatabase.Instance;
            db.Reset();
            var settings = new Hashtable
            {
                { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" },
                { "IsLocally", "true" }, { "WorkingPath", WorkingPath }, { "PrirenorSchedulerInterval", "3600" }
            };
            Prirenor.Settings.CSettingsFactory.Initialize(settings);
            Vision.Settings.CSettingsFactory.DefaultSettingsType = Vision.Settings.EAppSettingsSource.AppConfigFile;
            Vision.Settings.CSettingsFactory.Initialize(settings);
            db.Locate();
            EventLog.Clear();
            SchedulerVersion = "1";
            db.Services[typeof(IEventLogService)] = new Fake<IEventLogService>()
                .On("WriteErrorInEventLog", a => { EventLog.Add("error " + string.Join(" ", a)); return null; })
                .On("WriteInformationInEventLog", a => { EventLog.Add("info " + string.Join(" ", a)); return null; })
                .On("WriteEntryServiceInEventLog", a => { EventLog.Add(a[2] + " " + a[1]); return null; }).Object;
            db.Services[typeof(IBusinessEnvironmentService)] = new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Production", EnvironmentType.PRODUCTION, true)).Object;
            db.Services[typeof(IPrirenorInfoManager)] = new Fake<IPrirenorInfoManager>()
                .On("GetValue", a => a[0].Equals(PrirenorInfoKeys.SchedulerVersion) ? SchedulerVersion : null).Object;
            NameScheduler(ServiceName);
            return db;
        }

        /// <summary>The scheduler name is set once per process (UtilServer); tests that start Main clear it first.</summary>
        public static void NameScheduler(string name)
        {
            typeof(UtilServer).GetField("_schedulerServiceName", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            if (name != null)
                UtilServer.InitializeSchedulerName(name);
        }

        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        public static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
