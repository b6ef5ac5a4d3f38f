/*
 * Tests four parts of the tool. The console TestRunner, fed a faked facade, turns /I, /R and /T
 * into the iteration model that RunScenario receives. A RecorderService run must not report an
 * error left over from an earlier failed run. The real facade is replayed against a LocalServer
 * and builds scenarios from a recording. TasksListPresenter.GetRequestsWithUsers renumbers
 * requests when it adds a task's user. The scenario JSON is built in code, either as a fixed
 * string or through the Scenario helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Tests;
using Prirenor.AutoTesting.UI.ConsoleTestRunner;
using Prirenor.AutoTesting.UI.Tool.Model;
using Prirenor.AutoTesting.UI.Tool.Presenter;
using Prirenor.AutoTesting.UI.Tool.View.ViewFactory;
using Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    /// <summary>The console runner's options, the recorder service, the task list and the engine's runs.</summary>
    public class RunnerAndRecorderTests
    {
        /// <summary>
        /// A version "1.2" scenario with two requests. The first logs in; the second reads the
        /// events of case 101 and holds a workflow assert that expects a "success" type. Their
        /// requestCount values are 1 and 2.
        /// </summary>
        private const string EventsScenario =
            "{\"name\":\"Events\",\"type\":\"process\",\"version\":\"1.2\",\"requests\":[" +
            "{\"taskName\":\"\",\"action\":\"QUICKLOGIN\",\"url\":\"Rest/Users/QuickLogin\",\"params\":{\"userName\":\"domain\\\\admon\"},\"assert\":[],\"requestCount\":1}," +
            "{\"taskName\":\"\",\"action\":\"GETEVENTS\",\"url\":\"Rest/Cases/101/Events\",\"params\":{\"idCase\":\"101\"},\"assert\":[{\"type\":\"workflow\",\"elements\":[{\"equals\":{\"type\":\"success\"}}]}],\"requestCount\":2}]}";

        /// <summary>
        /// One sequential loop on one thread, with a request timeout of 10000. Each call gets two
        /// new temp folders for the execution and recording logs.
        /// </summary>
        private static OptionsModel Options(string host)
        {
            return new OptionsModel
            {
                Host = host,
                IterationModel = new SequentialOptionsModel { Loops = 1, Threads = 1, RequestTimeout = 10000 },
                FolderForExecutionLog = TempFolder.Create(),
                FolderForRecordingLog = TempFolder.Create()
            };
        }

        /// <summary>The console runner passes /T (seconds) on as the request timeout, and /R (minutes) as a time-based run.</summary>
        [Theory]
        [InlineData("/I", "2")]
        [InlineData("/R", "5")]
        public void TestRunner_TimeoutAndRunningTime_ReachTheRunOptions(string option, string value)
        {
            var file = Path.Combine(TempFolder.Create(), "events.test");
            File.WriteAllText(file, EventsScenario);
            // Every call on the fake facade returns null. The fake records each method name in
            // Calls and its arguments in Arguments, at the same index.
            var facade = Fake<IAutoTestingFacade>.Create((method, args) => null, out var fake);

            using (new ConsoleCapture())
            {
                new TestRunner().Main(new[] { "console", file, option, value, "/T", "30" }, facade);
            }

            var run = fake.Calls.IndexOf("RunScenario");
            Assert.True(run >= 0, "RunScenario was not called");
            // The OptionsModel is the second argument of RunScenario. Its IterationModel type
            // depends on the option given: /R gives a time-based model and /I a sequential one.
            var iteration = ((OptionsModel)fake.Arguments[run][1]).IterationModel;
            if (option == "/R")
            {
                // The running time is passed on as given, 5, while /T 30 reaches the model
                // multiplied by 1000 as 30000.
                Assert.Equal(5, ((TimeBasedOptionsModel)iteration).RunningTime);
                Assert.Equal(30000, ((TimeBasedOptionsModel)iteration).RequestTimeout);
            }
            else
            {
                Assert.Equal(2, ((SequentialOptionsModel)iteration).Loops);
                Assert.Equal(30000, ((SequentialOptionsModel)iteration).RequestTimeout);
            }
        }

        /// <summary>A run after a failed one on the same recorder service reports no error.</summary>
        [Fact]
        public void RecorderService_RunAfterAFailedRun_ReportsNoOldError()
        {
            var service = new RecorderService.RecorderService(TestApplicationBuilder.Build(ApplicationType.Console));
            // The requests are cleared, so neither run sends anything. The clone differs only in
            // its version, "2.0", which the service refuses.
            var empty = JObject.Parse(EventsScenario);
            ((JArray)empty["requests"]).Clear();
            var unsupported = (JObject)empty.DeepClone();
            unsupported["version"] = "2.0";

            var failed = service.RunScenario(unsupported.ToString());
            // The same service instance runs again. An empty Value shows that the earlier
            // failure's message was not kept.
            var next = service.RunScenario(empty.ToString());

            Assert.Contains("is not supported", failed.Value);
            Assert.Equal(string.Empty, next.Value);
        }

        /// <summary>Each replayed request that succeeds is recorded as a success.</summary>
        [Fact]
        public void RunScenario_SucceedingRequests_AreRecordedAsSuccessful()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var recorded = new List<string>();
            // RequestCompleted gives each replayed request as a JSON string; a true "success"
            // field marks it as succeeded.
            facade.RequestCompleted += (s, e) => recorded.Add(e.RecordedRequest);

            // ScenarioRunTests.Portal answers every request as JSON. Disposing the server after
            // the run stops it.
            using (var server = new LocalServer(ScenarioRunTests.Portal, "application/json"))
            {
                facade.RunScenario(new[] { EventsScenario }, Options(server.Address));
            }

            Assert.Equal(2, recorded.Count);
            Assert.All(recorded, r => Assert.True((bool)JObject.Parse(r)["success"]));
        }

        /// <summary>An action of a recorded multi-action request that has no answer of its own is still built.</summary>
        [Fact]
        public void BuildScenario_MultiActionWithoutAnAnswerForAnAction_BuildsTheAction()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            // The multi-action's h_actions value is a URL-encoded JSON array holding one lowercase
            // "getevents" action. The recorded response is an empty array, so that action has no
            // answer of its own.
            var actions = HttpUtility.UrlEncode("[{\"h_tag\":\"t1\",\"h_action\":\"getevents\",\"idCase\":\"101\"}]");
            var recording = "[{'url':'http://portal/App/Rest/Users/QuickLogin','method':'POST','data':'userName=domain%5Cadmon','serviceType':'QUICKLOGIN','response':{'status':'success'}}," +
                            "{'url':'http://portal/App/Handlers/MultiAction','method':'POST','data':'h_actions=" + actions + "','serviceType':'MULTIACTION','response':[]}]";

            // The recording is written with single quotes and turned into JSON by swapping them
            // for double quotes. The host matches the recorded URLs.
            var scenario = JObject.Parse(facade.BuildScenario(new ScenarioHeaderModel { Name = "Events", Type = ScenarioType.Process }, recording.Replace('\'', '"'), Options("http://portal/App/")));

            // The action inside the multi-action becomes a request of its own, upper-cased, after
            // the login.
            Assert.Equal(new[] { "QUICKLOGIN", "GETEVENTS" }, scenario["requests"].Select(r => (string)r["action"]));
        }

        /// <summary>
        /// The fake view lists the given tasks, and the view factory hands back that view. The
        /// scenario-list factory returns null, and the second constructor argument is null.
        /// </summary>
        private static TasksListPresenter Presenter(params ITaskModel[] tasks)
        {
            var view = new Fake<ITasksView>().On("get_Tasks", a => tasks.ToList()).Object;
            var views = new Fake<ITasksViewFactory>().On("GetInstance", a => view).Object;
            var lists = new Fake<IScenarioListViewFactory>().On("GetInstance", a => null).Object;
            return new TasksListPresenter(views, null, lists);
        }

        /// <summary>
        /// Each request's requestCount is its 1-based position. Only a LOAD gets a task name,
        /// "Task" plus that position. For example, Scenario("QUICKLOGIN", "NEWCASE", "LOAD") names
        /// the LOAD "Task3" and numbers it 3.
        /// </summary>
        private static string Scenario(params string[] actions)
        {
            var requests = new JArray(actions.Select((action, i) => new JObject
            {
                { "taskName", action == "LOAD" ? "Task" + (i + 1) : "" }, { "action", action }, { "url", "Handlers/Render" },
                { "params", new JObject { { "user", "admon" }, { "domain", "domain" } } }, { "assert", new JArray() }, { "requestCount", i + 1 }
            }));
            return new JObject { { "name", "Tasks" }, { "type", "process" }, { "version", "1.2" }, { "requests", requests } }.ToString();
        }

        /// <summary>A scenario whose view lists no task is saved with its requests as recorded, its login included.</summary>
        [Fact]
        public void GetRequestsWithUsers_NoTasks_KeepsTheRecordedRequests()
        {
            // With no tasks, the three requests keep their order and their numbers 1 to 3.
            var requests = Presenter().GetRequestsWithUsers(Scenario("QUICKLOGIN", "NEWCASE", "GETEVENTS"));

            Assert.Equal(new[] { "QUICKLOGIN", "NEWCASE", "GETEVENTS" }, requests.Select(r => (string)r["action"]));
            Assert.Equal(new[] { 1, 2, 3 }, requests.Select(r => (int)r["requestCount"]));
        }

        /// <summary>A later task's login inserted far from the end of the list leaves the requests numbered in order.</summary>
        [Fact]
        public void GetRequestsWithUsers_LoginInsertedFarFromTheEnd_RenumbersAllLaterRequests()
        {
            // The ids and task names line up with the LOAD requests at positions 3 and 11 of the
            // scenario below.
            var first = new TaskModel { Id = "3", UserName = "ann", Domain = "domain", TaskName = "Task3" };
            var second = new TaskModel { Id = "11", UserName = "bob", Domain = "domain", TaskName = "Task11" };
            var scenario = Scenario("QUICKLOGIN", "NEWCASE", "LOAD", "GETWORKITEMS", "NEXT", "NEXT", "NEXT", "NEXT", "NEXT", "NEXT", "LOAD");

            // Eleven requests come back as twelve. All twelve are numbered 1 to 12 in order, and
            // the request at index 3 carries the user "bob".
            var requests = Presenter(first, second).GetRequestsWithUsers(scenario);

            Assert.Equal(Enumerable.Range(1, 12), requests.Select(r => (int)r["requestCount"]));
            Assert.Equal("bob", (string)requests[3]["params"]["user"]);
        }
    }
}
