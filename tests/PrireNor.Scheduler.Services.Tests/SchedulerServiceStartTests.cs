/*
 * Starts the scheduler service the way its executable does and checks what the start produces.
 * Main invokes the service assembly's entry point by reflection and rethrows the inner exception,
 * so a test sees the real failure. Other tests build the application modules, force a failed
 * start, and build agents through SchedulerAgentFactory for both agent versions. They also drive
 * the timed agent's tick and the multi-threaded runner by reflection with fake job runners.
 * Env.Start opens each test and returns the object whose Services and Scalar a test may override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Castle.DynamicProxy;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecution;
using Prirenor.Injection.Registration;
using Prirenor.Scheduler.Framework.Hangfire;
using Xunit;

namespace PrireNor.Scheduler.Services.Tests
{
    /// <summary>The scheduler service v2 as it starts (Main, the application it builds, the agents it starts).</summary>
    public class SchedulerServiceStartTests
    {
        private static void Main(params string[] args)
        {
            try
            {
                // Under Mono, ServiceBase.Run outside mono-service only prints how to start a service and returns.
                typeof(CSchedulerService).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            catch (TargetInvocationException e)
            {
                // Unwrapping keeps the entry point's own exception type, so
                // Assert.Throws<Exception> matches it instead of TargetInvocationException.
                throw e.InnerException;
            }
        }

        [Theory]
        [InlineData("SchA", "-sSchA")]
        [InlineData("SchB", "/debug", "-SSchB", "-sSchC")]
        public void Main_names_the_scheduler_after_the_first_s_argument(string expected, params string[] args)
        {
            Env.Start();
            // Starting from no name means the name read afterwards can only come from this Main
            // call.
            Env.NameScheduler(null);

            // Worked case for /debug -SSchB -sSchC: the name is SchB, so -S counts like -s, the
            // first match wins, and /debug is skipped.
            Main(args);

            Assert.Equal(expected, UtilServer.GetSchedulerServiceName());
        }

        [Theory]
        [InlineData()]
        [InlineData("-s")]
        [InlineData("SchA", "/sSchB")]
        public void Main_without_a_service_name_stops(params string[] args)
        {
            Env.Start();
            Env.NameScheduler(null);

            // No arguments, a bare -s, or a name given only as a plain word or after /s all fail
            // with a message showing the -s<ServiceName> form, and no name is recorded.
            var e = Assert.Throws<Exception>(() => Main(args));

            Assert.Contains("-s<ServiceName>", e.Message);
            Assert.Throws<ArgumentException>(() => UtilServer.GetSchedulerServiceName());
        }

        [Fact]
        public void The_application_takes_the_web_modules_and_the_schedulers_own_once_each()
        {
            Env.Start();

            // CConfiguration is built directly, and only the module list is inspected.
            var modules = new PrirenorSchedulerApplicationBuilder(new Prirenor.DA.CConfiguration()).GetApplicationModules();

            var types = modules.Select(m => m.GetType()).ToList();
            // No module type appears twice, the four scheduler modules are present, and a count
            // above four means other modules came with them.
            Assert.Equal(types.Count, types.Distinct().Count());
            foreach (var own in new[] { typeof(Prirenor.Scheduler.Framework.SchedulerFrameworkModule), typeof(PrirenorSchedulerModule),
                                        typeof(Prirenor.Trace.VisionTraceModule), typeof(Prirenor.Trace.Audit.Logs.AuditLogModule) })
                Assert.Contains(own, types);
            Assert.True(types.Count > 4);
        }

        [Fact]
        public void A_failed_start_is_logged_and_leaves_the_service_without_an_agent()
        {
            Env.Start();
            // A SAP connector version that is no version: the starter fails before it builds the application.
            Prirenor.Settings.CSettingsFactory.Settings["SAPDllVersion"] = "3.x|0123456789abcdef";
            // The service is created after the bad setting, so its own start sees the same value.
            var service = new CSchedulerService();

            // The starter alone must throw CSchedulerException. OnStartAsWebApp is then called and
            // must not throw; it logs the failure and leaves Agent null.
            var e = Assert.Throws<CSchedulerException>(() => new CSchedulerStarterHelper().Run());
            service.OnStartAsWebApp();

            Assert.Equal((int)BaseApplicationException.ENumberError.ERROR_AT_SCHEDULER_STARTUP, e.codError);
            // Both log entries are expected: one from the starter and one from the service.
            Assert.Contains(Env.EventLog, entry => entry.StartsWith("error Prirenor Scheduler StartUp"));
            Assert.Contains(Env.EventLog, entry => entry.StartsWith("Error Prirenor Scheduler Service could not start"));
            Assert.Null(service.Agent);
        }

        [Fact]
        public void The_timed_agent_runs_until_stopped()
        {
            var db = Env.Start();
            ISchedulerAgent agent = SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.SchedulerAgentAsTimedService, InstantiationMode.WindowsService);

            Assert.IsType<CSchedulerAgent>(agent);
            // A freshly built timed agent is Stopped until Start is called.
            Assert.Equal(ESchedulerState.Stopped, agent.CurrentState);
            Assert.True(agent.Start());
            Assert.Equal(ESchedulerState.Running, agent.CurrentState);
            // 3600000 milliseconds is one hour, and the log entry repeats the same figure.
            Assert.Equal(3600000, ((CSchedulerAgent)agent).Interval);
            Assert.Contains(Env.EventLog, entry => entry == "Information Scheduler Agent successfully started - Interval=3600000 milliseconds");
            Assert.True(agent.Stop());
            Assert.Equal(ESchedulerState.Stopped, agent.CurrentState);
        }

        [Fact]
        public void Version_2_hands_the_work_to_the_Hangfire_manager()
        {
            var db = Env.Start();
            // The proxy implements both IHangfireManager and ISchedulerAgent, so the factory can
            // hand back the registered manager itself; Assert.Same checks that no wrapper is made.
            var hangfire = new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(IHangfireManager), new[] { typeof(ISchedulerAgent) }, new StandardInterceptor());
            db.Services[typeof(IHangfireManager)] = hangfire;

            Assert.Same(hangfire, SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.HangfireImplementation, InstantiationMode.WindowsService));
        }

        [Fact]
        public void A_tick_with_an_unknown_global_culture_still_runs_the_jobs()
        {
            var db = Env.Start();
            // The catalog scalar returns JSON whose globalCulture names no real culture.
            db.Scalar = s => s.Sql.Contains("FROM BABIZAGICATALOG") ? "{\"globalCulture\":\"xx-Unknown\"}" : null;
            var agent = (CSchedulerAgent)SchedulerAgentFactory.BuildAgent(SchedulerAgentVersion.SchedulerAgentAsTimedService, InstantiationMode.WindowsService);
            string culture = null;
            var job = new Fake<ISchedulableJobRunner>()
                .On("get_IsEnabled", a => true)
                .On("RunCurrentJobs", a => { culture = Thread.CurrentThread.CurrentCulture.Name; return null; })
                .On("ShowLogInfo", a => "");
            // The private _tasks list is replaced with the single fake job, and _runner with a
            // SingleThreadSchedulerRunner. The assertion right after RunEvent relies on the job
            // having run by then.
            var tasks = Env.Field<List<ISchedulableJobRunner>>(agent, "_tasks");
            tasks.Clear();
            tasks.Add(job.Object);
            Env.SetField(agent, "_runner", Activator.CreateInstance(typeof(CSchedulerAgent).Assembly.GetType("PrireNor.Scheduler.AsynchExecution.SingleThreadSchedulerRunner"), true));

            typeof(CSchedulerAgent).GetMethod("RunEvent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(agent, null);

            // The job ran with en-US as its thread culture, so an unknown global culture does not
            // stop the tick.
            Assert.Equal("en-US", culture);
        }

        [Fact]
        public void A_tick_waits_for_the_exclusive_job_still_running_from_the_last_tick()
        {
            Env.Start();
            var ran = new List<string>();
            var mailed = new ManualResetEventSlim();
            ISchedulableJobRunner Job(string name, bool exclusive) => new Fake<ISchedulableJobRunner>()
                .On("get_MustHaveExclusiveAccess", a => exclusive)
                .On("get_IsEnabled", a => true)
                .On("RunCurrentJobs", a => { lock (ran) ran.Add(name); return null; })
                .On("ShowLogInfo", a => { if (!exclusive) mailed.Set(); return ""; }).Object;
            // The merge job is exclusive and the mail job is not; only mail's ShowLogInfo sets the
            // event.
            var merge = Job("merge", true);
            var runner = new MultipleThreadSchedulerRunner();
            // RunTasks is taken from the runner's ISchedulerRunner interface by name and invoked
            // by reflection.
            MethodInfo runTasks = runner.GetType().GetInterfaces().Single(i => i.Name == "ISchedulerRunner").GetMethod("RunTasks");

            // The test holds the monitor of the merge job object and expects the runner to need
            // it. While it is held, mail must not finish within 500 milliseconds.
            Monitor.Enter(merge);
            try
            {
                runTasks.Invoke(runner, new object[] { new[] { merge, Job("mail", false) } });
                Assert.False(mailed.Wait(500));
            }
            finally
            {
                Monitor.Exit(merge);
            }

            // Once the monitor is released, mail must finish within ten seconds, and the recorded
            // order shows merge ran first.
            Assert.True(mailed.Wait(10000));
            Assert.Equal(new[] { "merge", "mail" }, ran);
        }
    }
}
