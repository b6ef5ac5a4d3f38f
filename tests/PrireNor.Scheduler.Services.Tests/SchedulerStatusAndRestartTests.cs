/*
 * Checks the scheduler service's status report and its restart agent against a faked database,
 * cache and agents. Each test starts its environment, sets the answers the service's queries get,
 * builds a CSchedulerService and sets private fields such as the scheduler agent and the web-app
 * flag through reflection. The restart agent is taken from the service and given the agent to
 * watch through its non-public SetAgent. It is then started and driven by one direct call of its
 * timer handler, so no test waits for the real interval. The restart script is a small shell
 * script written for each test that appends its argument to a .ran file, so that file's lines show
 * how often the script ran and with what argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using PrireNor.Cache;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Scheduler.AsynchExecution.Agents;
using PrireNor.Scheduler.Statistics;
using Xunit;

namespace PrireNor.Scheduler.Services.Tests
{
    /// <summary>The agents' status and statistics, and the restart agent's maintenance-window restart.</summary>
    public class SchedulerStatusAndRestartTests
    {
        /// <summary>
        /// Cache entry whose value true forces a restart; the name is passed as both arguments of
        /// every GlobalCache call here.
        /// </summary>
        private const string Flag = "FORCE_SCHEDULER_RESTART_FLAG";

        [Fact]
        public void The_web_app_status_lists_both_agents_with_the_statistics_of_the_period()
        {
            var db = Env.Start();
            var guid = Guid.NewGuid();
            // Only the query for tasks created per minute gets a scalar (7). Every other scalar
            // read gets DBNull, which the test expects to come out as an average of 0 for tasks
            // processed per minute.
            db.Scalar = s => s.Sql == SchedulerStatisticsQueries.AVERAGE_ASYNC_TASKS_CREATED_BY_MINUTE ? 7 : (object)DBNull.Value;
            // The processing-queue query gets a row with a DBNull Average, and every other table
            // read gets a row averaging 3.6. The asserts below expect the 3.6 to be reported as 4
            // and the DBNull as 0.
            db.Answer = s => s.Sql == SchedulerStatisticsQueries.AVERAGE_TIME_IN_PROCESSING_QUEUE
                ? FakeDatabase.Table("wfClsDisplayName tskDisplayName guidTask Average", new object[] { "Claims", "Pay", guid.ToString(), DBNull.Value })
                : FakeDatabase.Table("wfClsDisplayName tskDisplayName guidTask Average", new object[] { "Claims", "Check", guid.ToString(), 3.6m });
            var service = new CSchedulerService();
            // A real agent from the factory that is never started, so both agents report STOPPED.
            Env.SetField(service, "_schedulerAgent", SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.SchedulerAgentAsTimedService, InstantiationMode.WindowsService));
            var from = new DateTime(2026, 1, 1, 8, 0, 0);
            var to = from.AddHours(1);

            var status = service.GetSchWebAppStatus(from, to);

            Assert.Equal("11.2.5.1148", status.Version);
            // The restart agent is listed after the scheduler agent.
            Assert.Equal(new[] { "SchedulerAgent", "SchedulerRestartAgent" }, status.SchedulerAgentsStatus.Select(s => s.Name));
            Assert.All(status.SchedulerAgentsStatus, s => Assert.Equal(SchedulerAgentStatusDetail.STOPPED, s.Detail));
            var agent = status.SchedulerAgentsStatus[0];
            Assert.Equal(7, agent.AsyncTasksCreatedByMinute.Average);
            Assert.Equal(4, agent.AsyncTasksCreatedByMinute.Details.Single().Average);
            Assert.Equal("Check", agent.AsyncTasksCreatedByMinute.Details.Single().TskDisplayName);
            Assert.Equal(0, agent.AsyncTasksProcessedByMinute.Average);
            Assert.Null(agent.AsyncTasksProcessedByMinute.Details);
            Assert.Equal(guid, agent.AverageTimeInProcessingQueue.Single().GuidTask);
            Assert.Equal(0, agent.AverageTimeInProcessingQueue.Single().Average);
            // Every statement the report ran must carry the requested period as @StartDate and
            // @EndDate.
            Assert.All(db.Statements, s => Assert.Equal(new object[] { from, to }, new[] { s.Parameters["@StartDate"], s.Parameters["@EndDate"] }));
            // The restart agent carries no statistics.
            Assert.Null(status.SchedulerAgentsStatus[1].AsyncTasksCreatedByMinute);
        }

        /// <summary>A running scheduler agent stops when the maintenance window starts or a restart is forced; a stopped
        /// one is restarted (RestartSch.bat) when the window finishes or a restart is forced, and the restart agent stops.</summary>
        [Theory]
        [InlineData(ESchedulerState.Running, "start", false, "stop")]
        [InlineData(ESchedulerState.Running, null, true, "stop")]
        [InlineData(ESchedulerState.Running, "finish", false, "")]
        [InlineData(ESchedulerState.Stopped, "finish", false, "restart " + Env.ServiceName)]
        [InlineData(ESchedulerState.Stopped, null, true, "restart " + Env.ServiceName)]
        [InlineData(ESchedulerState.Stopped, "start", false, "")]
        public void The_restart_agent_follows_the_maintenance_window(ESchedulerState state, string window, bool force, string expected)
        {
            var db = Env.Start();
            // Only the read of the MaintenanceWindowState key gets the window. A null window means
            // no window state, so in those cases only the forced flag can trigger a stop or
            // restart.
            db.Scalar = s => s.Sql.Contains("FROM PrirenorInfo") && "MaintenanceWindowState".Equals(s.Parameters["@key"]) ? window : null;
            // Clear the flag first, since the cache is global and an earlier test may have left it
            // set.
            CCacheManager.GlobalCache.Remove(Flag, Flag);
            if (force)
                CCacheManager.GlobalCache.Add(Flag, Flag, true);
            var calls = new System.Collections.Generic.List<string>();
            var agent = new Fake<ISchedulerAgent>()
                .On("get_CurrentState", a => state)
                .On("Stop", a => { calls.Add("stop"); return true; });
            // The script exits with 0, so one run is enough when a restart is expected.
            var script = RestartScript(0);
            var service = new CSchedulerService();
            Env.SetField(service, "_schedulerAgent", agent.Object);
            var restartAgent = StartRestartAgent(service, agent.Object);

            // One tick makes the whole decision; the agent's own timer would not fire during the
            // test.
            Tick(restartAgent);

            // The host asks the agent to stop, and then again until it has drained.
            var outcome = (calls.Any() ? string.Join(",", calls.Distinct()) : "") + (File.Exists(script + ".ran") ? "restart " + File.ReadAllText(script + ".ran").Trim() : "");
            // The outcome joins the distinct stop calls with the script's record. For example,
            // Running with the window at start records stop (perhaps twice, hence Distinct) and
            // leaves no .ran file, giving "stop". Stopped with finish records no call and a .ran
            // file holding the service name, giving "restart " plus that name.
            Assert.Equal(expected, outcome);
            var restarted = expected.StartsWith("restart");
            // After a restart the restart agent has stopped itself; otherwise it keeps running.
            Assert.Equal(restarted ? SchedulerAgentStatusDetail.STOPPED : SchedulerAgentStatusDetail.RUNNING, restartAgent.GetStatus().Detail);
            // A restart consumes the forced flag. A forced case that only stopped the agent leaves
            // the flag set, and an unforced case never had it.
            Assert.Equal(restarted || !force ? null : (object)true, CCacheManager.GlobalCache.GetData(Flag, Flag));
            restartAgent.Stop();
        }

        /// <summary>RestartSch.bat gets the service name and is tried again (up to four runs) while it fails; the
        /// process is still running after it, so the failure is logged.</summary>
        [Theory]
        [InlineData(0, 1)]
        [InlineData(1, 4)]
        public void The_restart_runs_RestartSch_bat_until_it_succeeds(int exitCode, int runs)
        {
            var db = Env.Start();
            // The window has finished and the agent is stopped, so the tick goes straight to the
            // restart.
            db.Scalar = s => s.Sql.Contains("FROM PrirenorInfo") && "MaintenanceWindowState".Equals(s.Parameters["@key"]) ? "finish" : null;
            // With exit code 1 every run fails, so the script runs the full four times.
            var script = RestartScript(exitCode);
            var service = new CSchedulerService();
            var restartAgent = StartRestartAgent(service, new Fake<ISchedulerAgent>().On("get_CurrentState", a => ESchedulerState.Stopped).Object);

            Tick(restartAgent);

            // Each run appends the service name as one line, so the line count is the number of
            // runs: 1 for exit code 0, 4 for exit code 1.
            Assert.Equal(Enumerable.Repeat(Env.ServiceName, runs), File.ReadAllLines(script + ".ran"));
            // One information entry is expected per attempt.
            Assert.Equal(runs, Env.EventLog.Count(e => e.StartsWith("Information Executing Prirenor Scheduler Service restart")));
            // The error entry is expected whatever the exit code.
            Assert.Contains(Env.EventLog, e => e.StartsWith("Error ERROR: Cannot be possible restart"));
        }

        /// <summary>Inside the web app, the window's start stops Hangfire (scheduler version 2) and its end unloads the
        /// AppDomain instead of running RestartSch.bat.</summary>
        [Theory]
        [InlineData(ESchedulerState.Running, "start", "Hangfire stopped")]
        [InlineData(ESchedulerState.Stopped, "finish", "AppDomain unloaded")]
        public void In_the_web_app_the_restart_agent_stops_Hangfire_or_unloads_the_app(ESchedulerState state, string window, string expected)
        {
            var db = Env.Start();
            // Version 2 selects the Hangfire-based scheduler, whose manager this test expects to
            // be stopped at the window's start.
            Env.SchedulerVersion = "2";
            db.Scalar = s => s.Sql.Contains("FROM PrirenorInfo") && "MaintenanceWindowState".Equals(s.Parameters["@key"]) ? window : null;
            var script = RestartScript(0);
            var done = new System.Collections.Generic.List<string>();
            // The Hangfire manager is taken from the services registered here; its Stop records
            // that it ran.
            db.Services[typeof(Prirenor.Scheduler.Framework.Hangfire.IHangfireManager)] = new Fake<Prirenor.Scheduler.Framework.Hangfire.IHangfireManager>()
                .On("Stop", a => { done.Add("Hangfire stopped"); return true; }).Object;
            // Unloading is replaced by a recorder, so the test's own AppDomain survives.
            var service = new CSchedulerService { UnloadAppDomain = () => done.Add("AppDomain unloaded") };
            // The web-app flag is private, so it is set through reflection.
            Env.SetField(service, "isWebApp", true);
            var restartAgent = StartRestartAgent(service, new Fake<ISchedulerAgent>().On("get_CurrentState", a => state).Object);

            Tick(restartAgent);

            // Exactly one of the two actions happens in each case.
            Assert.Equal(new[] { expected }, done);
            // The script is never run inside the web app.
            Assert.False(File.Exists(script + ".ran"));
            restartAgent.Stop();
        }

        /// <summary>The service's restart agent watching the given scheduler agent (as the host sets it before starting both).</summary>
        private static SchedulerRestartAgent StartRestartAgent(CSchedulerService service, ISchedulerAgent agent)
        {
            // The service builds its own restart agent; the test uses that instance rather than a
            // new one.
            var restartAgent = Env.Field<SchedulerRestartAgent>(service, "_schedulerRestartAgent");
            // SetAgent is non-public, so the watched agent is handed over through reflection
            // before Start.
            typeof(SchedulerRestartAgent).GetMethod("SetAgent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(restartAgent, new object[] { agent });
            restartAgent.Start();
            return restartAgent;
        }

        /// <summary>Runs one timer tick of the restart agent now (its interval is an hour here).</summary>
        private static void Tick(SchedulerRestartAgent restartAgent) =>
            typeof(SchedulerRestartAgent).GetMethod("onTimedEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(restartAgent, new object[] { null, null });

        /// <summary>A RestartSch.bat in the scheduler's project folder that notes its argument and ends with the exit code.</summary>
        private static string RestartScript(int exitCode)
        {
            // The restart file goes into the Scheduler folder of the working path; CreateDirectory
            // does nothing if the folder already exists.
            var folder = Path.Combine(Env.WorkingPath, "Scheduler");
            Directory.CreateDirectory(folder);
            var script = Path.Combine(folder, CSchedulerService.SCH_RESTART_FILE_NAME);
            // Drop an earlier test's record, so the .ran file holds only this test's runs.
            File.Delete(script + ".ran");
            // A shell script: it appends its first argument to its own path plus .ran ($0.ran) and
            // exits with the given code.
            File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> \"$0.ran\"\nexit " + exitCode + "\n");
            // Marks the script executable and waits for chmod to finish, so the script can be
            // started as soon as this method returns.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }
    }
}
