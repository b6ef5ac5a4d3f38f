/*
 * Builds a scenario from a recording through the facade, then replays it against a LocalServer
 * that answers with new ids: case 202 and work item 602. Build reads the single-quoted Recording,
 * Run hooks ScenarioCompleted and ScenarioFailed, and the server keeps every request it receives,
 * in order. The tests then check several things: which recorded calls become requests, how the
 * answers' ids replace the recorded ones in later requests, and how a wrong answer type, an
 * unsupported version, a failed data assert or a missing browser driver fails the run. Each test
 * builds its own facade, so handlers added by Run never pile up across tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.ExecutionOptions;
using Prirenor.AutoTesting.Scenario.Model.TestEventArgs;
using Prirenor.AutoTesting.Tests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    /// <summary>
    /// A scenario is built from a recorded run of a process and replayed through the
    /// tool's facade against a local server standing in for the portal, which answers with a new
    /// case and work item.
    /// </summary>
    public class ScenarioRunTests
    {
        /// <summary>
        /// Five recorded calls in single-quoted JSON. They log in, create case 101, read its
        /// summary state, read its work item 501 for task 7, and send NEXT with a form amount of
        /// 12.
        /// </summary>
        internal const string Recording = @"[
 {'url':'http://portal/App/Rest/Users/QuickLogin','method':'POST','data':'userName=domain%5Cadmon','serviceType':'QUICKLOGIN','response':{'status':'success'}},
 {'url':'http://portal/App/Handlers/Render','method':'POST','data':'h_action=NEWCASE&idWfClass=3','serviceType':'NEWCASE','response':{'status':'success','idCase':101,'radNumber':'101'}},
 {'url':'http://portal/App/Rest/Cases/101/Summary','method':'GET','data':'','serviceType':'GETSUMMARY','response':{'currentState':[{'state':'Register request'}]}},
 {'url':'http://portal/App/Rest/Cases/101/WorkItems','method':'GET','data':'','serviceType':'GETWORKITEMS','response':{'status':'success','idCase':101,'workItems':[{'idWorkItem':501,'idTask':7}]}},
 {'url':'http://portal/App/Handlers/Render','method':'POST','data':'h_action=NEXT&h_idCase=101&h_idWorkitem=501&h_idTask=7&App.Request.Amount=12','serviceType':'NEXT','response':{'type':'success'}}]";

        /// <summary>The portal's answers for a new case 202 whose work item is 602.</summary>
        internal static string Portal(LocalServer.Request request)
        {
            // A path ending in /WorkItems gets case 202 with work item 602 for task 7. A body
            // whose h_action is NEWCASE gets case 202. Anything else, including the login body,
            // which has no h_action, gets a plain success.
            if (request.Path.EndsWith("/WorkItems"))
                return "{\"status\":\"success\",\"idCase\":202,\"workItems\":[{\"idWorkItem\":602,\"idTask\":7}]}";
            return HttpUtility.ParseQueryString(request.Body)["h_action"] == "NEWCASE"
                ? "{\"status\":\"success\",\"idCase\":202,\"radNumber\":\"202\"}"
                : "{\"status\":\"success\"}";
        }

        /// <summary>
        /// One sequential loop on one thread, with a request timeout of 10000. The log folders are
        /// new temp folders.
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

        /// <summary>
        /// The host given matches the recorded URLs, and the quotes are swapped so that the
        /// recording parses as JSON.
        /// </summary>
        private static string Build(IAutoTestingFacade facade, string recording)
        {
            var header = new ScenarioHeaderModel { Name = "RegisterRequest", Type = ScenarioType.Process };
            return facade.BuildScenario(header, recording.Replace('\'', '"'), Options("http://portal/App/"));
        }

        /// <summary>
        /// The handlers must be attached before RunScenario, which reports through these events.
        /// Completed and failed scenarios come back as two separate lists.
        /// </summary>
        private static List<ScenarioEventArgs> Run(IAutoTestingFacade facade, string scenario, LocalServer server, out List<ScenarioEventArgs> failed)
        {
            var completed = new List<ScenarioEventArgs>();
            var failures = new List<ScenarioEventArgs>();
            facade.ScenarioCompleted += (s, e) => completed.Add(e);
            facade.ScenarioFailed += (s, e) => failures.Add(e);
            facade.RunScenario(new[] { scenario }, Options(server.Address));
            failed = failures;
            return completed;
        }

        [Fact]
        public void ScenarioBuiltFromARecordingReplaysWithTheNewCaseAndWorkItem()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var scenario = Build(facade, Recording);

            // The summary gives the task name and no request; the work items come with the recorded ids.
            var requests = JObject.Parse(scenario)["requests"];
            // GETSUMMARY yields no request of its own. Its state "Register request" becomes the
            // task name of NEXT, and GETWORKITEMS keeps the recorded case 101 in its params.
            Assert.Equal(new[] { "QUICKLOGIN", "NEWCASE", "GETWORKITEMS", "NEXT" }, requests.Select(r => (string)r["action"]));
            Assert.Equal("Register request", (string)requests[3]["taskName"]);
            Assert.Equal("101", (string)requests[2]["params"]["idCase"]);

            using (var server = new LocalServer(Portal, "application/json"))
            {
                var completed = Run(facade, scenario, server, out var failed);

                Assert.Empty(failed);
                // The completed scenario reports the server's new case 202, not the recorded 101.
                Assert.Equal(202, completed.Single().IdCase);
                var sent = server.Requests;
                Assert.Equal("/Rest/Users/QuickLogin", sent[0].Path);
                // The recorded body "userName=domain%5Cadmon" is sent as separate domain and user
                // fields.
                Assert.Equal("domain=domain&user=admon", sent[0].Body);
                Assert.Equal("/Rest/Cases/202/WorkItems", sent[2].Path);
                var next = HttpUtility.ParseQueryString(sent[3].Body);
                // NEXT takes the case 202 from the NEWCASE answer and the work item 602 and task 7
                // from the work-items answer. The amount 12 comes from the recording.
                Assert.Equal(new[] { "NEXT", "202", "602", "7", "12" }, new[] { next["h_action"], next["h_idCase"], next["h_idWorkitem"], next["h_idTask"], next["App.Request.Amount"] });
            }
        }

        [Fact]
        public void AnswerOfAnotherTypeThanRecordedFailsTheScenarioAtThatRequest()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var scenario = Build(facade, Recording);

            // Only the work-items call answers "error"; every other call gets the usual portal
            // answer.
            using (var server = new LocalServer(r => r.Path.EndsWith("/WorkItems") ? "{\"status\":\"error\",\"message\":\"No access\"}" : Portal(r), "application/json"))
            {
                var completed = Run(facade, scenario, server, out var failed);

                Assert.Empty(completed);
                // The failure names the third request, and the server received exactly three
                // requests, so NEXT was never sent.
                Assert.Contains("\"SUCCESS\" response, but returned a \"ERROR\"", failed.Single().Error);
                Assert.Contains("Request Number: 3", failed.Single().Error);
                Assert.Equal(3, server.Requests.Count);
            }
        }

        [Fact]
        public void ScenarioOfAnUnsupportedVersionIsRefusedBeforeAnyRequest()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var scenario = JObject.Parse(Build(facade, Recording));
            // Only the version changes, from "1.2" to "2.0"; the requests stay as built.
            scenario["version"] = "2.0";

            using (var server = new LocalServer(Portal, "application/json"))
            {
                Run(facade, scenario.ToString(), server, out var failed);

                Assert.Contains("The version of the scenario (2.0) is not supported", failed.Single().Error);
                // The version check fails the run before the login is sent.
                Assert.Empty(server.Requests);
            }
        }

        /// <summary>A task's form loaded with a data assert on the value of its text control (recorded case 101, work item 501).</summary>
        private const string LoadScenario =
            "{'name':'ReviewRequest','type':'process','version':'1.2','requests':[" +
            "{'taskName':'','action':'NEWCASE','url':'Handlers/Render','params':{'h_action':'NEWCASE','idWfClass':'3','idCase':'101'},'assert':[],'requestCount':1}," +
            "{'taskName':'Review','action':'GETWORKITEMS','url':'Rest/Cases/101/WorkItems','params':{'idCase':'101','workItems':'[{\\'idWorkItem\\':501,\\'idTask\\':7}]'},'assert':[],'requestCount':2}," +
            "{'taskName':'Review','action':'LOAD','url':'Handlers/Render','params':{'h_action':'LOAD','h_idCase':'101','h_idWorkitem':'501'}," +
            "'assert':[{'type':'data','elements':[{'equals':{'Request.Name':'Ann'}}]}],'requestCount':3}]}";

        /// <summary>The portal's form for the loaded work item: a text control whose value is the given name.</summary>
        private static string Form(string name)
        {
            // One text control bound to "Request.Name", whose value is the given name, inserted
            // into the JSON as it is.
            return "{\"form\":{\"properties\":{\"type\":\"form\"},\"elements\":[{\"render\":{\"properties\":" +
                   "{\"id\":\"a0000000-0000-0000-0000-000000000001\",\"type\":\"text\",\"xpath\":\"Request.Name\",\"value\":\"" + name + "\"}}}]}}";
        }

        /// <summary>
        /// LOAD: a form's data assert reads the value of each control of the answer where the
        /// render catalogue's definition of its type points (001's MetadataRender through the
        /// rendering facade); another value than the asserted one fails the scenario.
        /// </summary>
        [Theory]
        [InlineData("Ann", true)]
        [InlineData("Bob", false)]
        public void LoadWithADataAssertChecksTheValueOfTheFormsControl(string name, bool passes)
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;

            // LOAD calls get the form and every other call gets the portal answer. NEWCASE
            // therefore yields case 202, and the work items yield 602.
            using (var server = new LocalServer(r => HttpUtility.ParseQueryString(r.Body)["h_action"] == "LOAD" ? Form(name) : Portal(r), "application/json"))
            {
                var completed = Run(facade, LoadScenario.Replace('\'', '"'), server, out var failed);

                // "Ann" matches the asserted value and completes the scenario; "Bob" fails it with
                // the message checked below.
                Assert.Equal(passes ? 1 : 0, completed.Count);
                Assert.Equal(passes ? 0 : 1, failed.Count);
                if (!passes)
                {
                    Assert.Contains("supposed to have a value \"EQUALS\" to \"Ann\", but has a \"Bob\" value", failed.Single().Error);
                }
                // Either way, the LOAD (third request) was sent with the ids from the server, 202
                // and 602, in place of the recorded 101 and 501.
                Assert.Equal("h_action=LOAD&h_idCase=202&h_idWorkitem=602", server.Requests[2].Body);
            }
        }

        /// <summary>A UI assert renders the answer in a browser through Selenium; there is none here, and the run says so.</summary>
        [Fact]
        public void UiAssertWithoutABrowserDriverFailsTheScenarioSayingSo()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var scenario = JObject.Parse(Build(facade, Recording));
            ((JArray)scenario["requests"][3]["assert"]).Add(JObject.Parse("{'type':'ui','elements':[{'App.Request.Amount':{'value':'12'}}]}"));

            using (var server = new LocalServer(Portal, "application/json"))
            {
                Run(facade, scenario.ToString(), server, out var failed);

                Assert.Contains("chromedriver", failed.Single().Error);
                // All four requests are sent, so the missing driver is reported only when the NEXT
                // answer is asserted.
                Assert.Equal(4, server.Requests.Count);
            }
        }
    }
}
