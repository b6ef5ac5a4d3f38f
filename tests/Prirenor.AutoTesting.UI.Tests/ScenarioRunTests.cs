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
    /// J111/J112: a scenario is built from a recorded run of a process and replayed through the
    /// tool's facade against a local server standing in for the portal, which answers with a new
    /// case and work item.
    /// </summary>
    public class ScenarioRunTests
    {
        internal const string Recording = @"[
 {'url':'http://portal/App/Rest/Users/QuickLogin','method':'POST','data':'userName=domain%5Cadmon','serviceType':'QUICKLOGIN','response':{'status':'success'}},
 {'url':'http://portal/App/Handlers/Render','method':'POST','data':'h_action=NEWCASE&idWfClass=3','serviceType':'NEWCASE','response':{'status':'success','idCase':101,'radNumber':'101'}},
 {'url':'http://portal/App/Rest/Cases/101/Summary','method':'GET','data':'','serviceType':'GETSUMMARY','response':{'currentState':[{'state':'Register request'}]}},
 {'url':'http://portal/App/Rest/Cases/101/WorkItems','method':'GET','data':'','serviceType':'GETWORKITEMS','response':{'status':'success','idCase':101,'workItems':[{'idWorkItem':501,'idTask':7}]}},
 {'url':'http://portal/App/Handlers/Render','method':'POST','data':'h_action=NEXT&h_idCase=101&h_idWorkitem=501&h_idTask=7&App.Request.Amount=12','serviceType':'NEXT','response':{'type':'success'}}]";

        /// <summary>The portal's answers for a new case 202 whose work item is 602.</summary>
        internal static string Portal(LocalServer.Request request)
        {
            if (request.Path.EndsWith("/WorkItems"))
                return "{\"status\":\"success\",\"idCase\":202,\"workItems\":[{\"idWorkItem\":602,\"idTask\":7}]}";
            return HttpUtility.ParseQueryString(request.Body)["h_action"] == "NEWCASE"
                ? "{\"status\":\"success\",\"idCase\":202,\"radNumber\":\"202\"}"
                : "{\"status\":\"success\"}";
        }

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

        private static string Build(IAutoTestingFacade facade, string recording)
        {
            var header = new ScenarioHeaderModel { Name = "RegisterRequest", Type = ScenarioType.Process };
            return facade.BuildScenario(header, recording.Replace('\'', '"'), Options("http://portal/App/"));
        }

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
            Assert.Equal(new[] { "QUICKLOGIN", "NEWCASE", "GETWORKITEMS", "NEXT" }, requests.Select(r => (string)r["action"]));
            Assert.Equal("Register request", (string)requests[3]["taskName"]);
            Assert.Equal("101", (string)requests[2]["params"]["idCase"]);

            using (var server = new LocalServer(Portal, "application/json"))
            {
                var completed = Run(facade, scenario, server, out var failed);

                Assert.Empty(failed);
                Assert.Equal(202, completed.Single().IdCase);
                var sent = server.Requests;
                Assert.Equal("/Rest/Users/QuickLogin", sent[0].Path);
                Assert.Equal("domain=domain&user=admon", sent[0].Body);
                Assert.Equal("/Rest/Cases/202/WorkItems", sent[2].Path);
                var next = HttpUtility.ParseQueryString(sent[3].Body);
                Assert.Equal(new[] { "NEXT", "202", "602", "7", "12" }, new[] { next["h_action"], next["h_idCase"], next["h_idWorkitem"], next["h_idTask"], next["App.Request.Amount"] });
            }
        }

        [Fact]
        public void AnswerOfAnotherTypeThanRecordedFailsTheScenarioAtThatRequest()
        {
            var facade = TestApplicationBuilder.Build(ApplicationType.Console).AutoTestingFacade;
            var scenario = Build(facade, Recording);

            using (var server = new LocalServer(r => r.Path.EndsWith("/WorkItems") ? "{\"status\":\"error\",\"message\":\"No access\"}" : Portal(r), "application/json"))
            {
                var completed = Run(facade, scenario, server, out var failed);

                Assert.Empty(completed);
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
            scenario["version"] = "2.0";

            using (var server = new LocalServer(Portal, "application/json"))
            {
                Run(facade, scenario.ToString(), server, out var failed);

                Assert.Contains("The version of the scenario (2.0) is not supported", failed.Single().Error);
                Assert.Empty(server.Requests);
            }
        }

        /// <summary>J112: a UI assert renders the answer in a browser through Selenium; there is none here, and the run says so.</summary>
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
                Assert.Equal(4, server.Requests.Count);
            }
        }
    }
}
