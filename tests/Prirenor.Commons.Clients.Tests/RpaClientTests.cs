/*
 * Tests the RPA client classes against LocalServer. Each test queues canned replies in the order
 * the client is expected to call, runs the client, and then checks two things: the parsed result,
 * and the recorded requests (method, path, auth header and JSON body). The failure tests check how
 * a status and an error body become the client's exception. The callback test needs no server,
 * because it only parses a payload.
 */
using System.Linq;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;
using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.AAE.Model;
using Prirenor.Commons.Clients.RPA.UiPath;
using Xunit;

namespace Prirenor.Commons.Clients.Tests
{
    /// <summary>The RPA clients (UiPath Orchestrator, Automation Anywhere) against a local server.</summary>
    public class RpaClientTests
    {
        /// <summary>
        /// A single job record, placed inside an OData value array as the start-job reply; its Key
        /// is what StartJob must return.
        /// </summary>
        private const string JobJson = @"{""Key"":""job-1"",""StartTime"":null,""EndTime"":null,""State"":""Pending"",""Source"":""Manual"",""SourceType"":""Manual"",
            ""BatchExecutionKey"":""b-1"",""Info"":null,""CreationTime"":""2026-01-01T00:00:00Z"",""StartingScheduleId"":null,""ReleaseName"":""Invoices"",""Type"":""Unattended"",""Id"":""15""}";

        [Fact]
        public void UiPath_AuthenticatesThenStartsAJobWithTheBearerToken()
        {
            // The replies are the authentication answer, whose result field carries the token, and
            // then a 201 start-job answer.
            using (var server = new LocalServer(
                (200, @"{""result"":""tok-1"",""targetUrl"":null,""success"":true,""error"":null,""unAuthorizedRequest"":false,""__abp"":true}"),
                (201, @"{""value"":[" + JobJson + "]}")))
            {
                var service = new UiPathService(server.Address.TrimEnd('/'));

                var token = service.Authenticate("Default", "robot", "secret");
                var job = service.StartJob(token, "rel-9");

                Assert.Equal("tok-1", token);
                Assert.Equal("job-1", job.Key);
                var signIn = server.Requests[0];
                Assert.Equal("POST /api/Account/Authenticate", signIn.Method + " " + signIn.PathAndQuery);
                // The sign-in request carries no Authorization header; only the later call sends
                // "Bearer " plus the token that Authenticate returned.
                Assert.Null(signIn.Headers["Authorization"]);
                Assert.Equal("robot", (string)JObject.Parse(signIn.Body)["usernameOrEmailAddress"]);
                var start = server.Requests[1];
                Assert.Equal("POST /odata/Jobs/UiPath.Server.Configuration.OData.StartJobs", start.Method + " " + start.PathAndQuery);
                Assert.Equal("Bearer tok-1", start.Headers["Authorization"]);
                // The release key passed to StartJob must arrive in the body as
                // startInfo.ReleaseKey.
                Assert.Equal("rel-9", (string)JObject.Parse(start.Body)["startInfo"]["ReleaseKey"]);
            }
        }

        [Fact]
        public void UiPath_FailedCall_ThrowsWithTheServerMessageAndStatus()
        {
            // A single 401 reply; the exception takes Message from the body's message field and
            // StatusCode from the HTTP status.
            using (var server = new LocalServer((401, @"{""message"":""Invalid credentials"",""errorCode"":1000}")))
            {
                var ex = Assert.Throws<UiPathServiceException>(() => new UiPathService(server.Address.TrimEnd('/')).Authenticate("Default", "robot", "wrong"));

                Assert.Equal("Invalid credentials", ex.Message);
                Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
            }
        }

        [Fact]
        public void Aae_FactorySignsInAsksTheVersionAndAddsAWorkItemThroughTheV3Api()
        {
            // The replies are, in order: sign-in with the token, version details, then the
            // work-item list.
            using (var server = new LocalServer(
                (200, @"{""token"":""aa-tok"",""user"":{""id"":3}}"),
                (200, @"{""versionNumber"":""A2019""}"),
                (200, @"{""list"":[{""id"":42,""status"":""NEW""}]}")))
            {
                // The base address ends in v1/, yet the work-item call goes to /v3/..., so the
                // client builds other API versions from it instead of appending to v1.
                var room = new ControlRoom { BaseAddress = server.Address + "v1/", Username = "runner", Password = "pw" };

                // The factory's sign-in and version request are the first two recorded requests.
                // The version "A2019" leads to the AaeService_a2019 type that is checked below.
                var service = AutomationFactory.GetInstance(room);
                var inputs = service.ProcessQueueinputs(JObject.Parse(@"{""invoice"":""F-7"",""amount"":12}"));
                // The token goes in X-Authorization, not in a Bearer header, and queue id 7
                // becomes part of the path.
                var items = service.AddWorkItemToQueue(service.Token, inputs, 7);

                Assert.IsType<AaeService_a2019>(service);
                Assert.Equal(42, items[0].Id);
                Assert.Equal("NEW", items[0].Status);
                var signIn = server.Requests[0];
                Assert.Equal("POST /v1/authentication", signIn.Method + " " + signIn.PathAndQuery);
                Assert.Equal("runner", (string)JObject.Parse(signIn.Body)["username"]);
                Assert.Equal("pw", (string)JObject.Parse(signIn.Body)["password"]);
                Assert.Equal("GET /v1/settings/version/details", server.Requests[1].Method + " " + server.Requests[1].PathAndQuery);
                var add = server.Requests[2];
                Assert.Equal("POST /v3/wlm/queues/7/workitems", add.Method + " " + add.PathAndQuery);
                Assert.Equal("aa-tok", add.Headers["X-Authorization"]);
                // Casting a JToken to string gives "12" whether amount was sent as a number or a
                // string, so this assertion does not tell the two apart.
                Assert.Equal("12", (string)JObject.Parse(add.Body)["workItems"][0]["json"]["amount"]);
            }
        }

        [Fact]
        public void AaeA2019_FilesOfAFolderComeFromTheV2RepositoryList()
        {
            using (var server = new LocalServer((200, @"{""list"":[{""id"":5},{""id"":6}]}")))
            {
                // Built directly from a base address and a version string, so no sign-in or
                // version request is made.
                var service = new AaeService_a2019(server.Address + "v1/", "A2019");

                // Folder 12 leads to POST /v2/repository/folders/12/list, with a filter on the
                // field folder equal to the string "false".
                var files = service.GetFiles("aa-tok", 12);

                // The reply lists two entries, so two files come back.
                Assert.Equal(2, files.Length);
                var list = server.Requests.Single();
                Assert.Equal("POST /v2/repository/folders/12/list", list.Method + " " + list.PathAndQuery);
                Assert.Equal("aa-tok", list.Headers["X-Authorization"]);
                // Both bodies are parsed and serialized again, so whitespace differences do not
                // matter, but property order still does.
                Assert.Equal(JObject.Parse(@"{""filter"":{""operator"":""eq"",""field"":""folder"",""value"":""false""}}").ToString(), JObject.Parse(list.Body).ToString());
            }
        }

        [Theory]
        [InlineData(404, @"{""code"":""wlm.queue.missing"",""message"":""Queue not found""}", "Queue not found")]
        [InlineData(500, "<html>down</html>", "InternalServerError - <html>down</html>")]
        public void Aae_FailedCall_ThrowsWithTheServerMessageOrTheRawBody(int status, string body, string message)
        {
            // With a JSON error body the exception message is its message field. With a body that
            // is not JSON the message is the status name, " - " and the raw body, for example
            // "InternalServerError - <html>down</html>" for 500.
            using (var server = new LocalServer((status, body)))
            {
                var service = new AaeService_a2019(server.Address + "v1/", "A2019");

                var ex = Assert.Throws<AaeServiceException>(() => service.GetQueueWorkItem("aa-tok", 7, 42));

                Assert.Equal(message, ex.Message);
                Assert.Equal((HttpStatusCode)status, ex.Status);
            }
        }

        [Fact]
        public void AaeA2019_CallbackOfACompletedRun_ReadsTheTypedBotOutputs()
        {
            // No server listens at this address, so the test also shows that callback processing
            // makes no HTTP call.
            var service = new AaeService_a2019("http://127.0.0.1/v1/", "A2019");
            // Each bot output is typed: it carries type and a field named after the lowercase type
            // that holds the value. A LIST holds list.values, which are themselves typed items.
            var payload = new Dictionary<string, object>
            {
                { "status", "RUN_COMPLETED" },
                { "botOutput", JObject.Parse(@"{ ""customer"": { ""type"": ""STRING"", ""string"": ""Ann"" },
                    ""lines"": { ""type"": ""LIST"", ""list"": { ""values"": [ { ""type"": ""NUMBER"", ""number"": ""1"" }, { ""type"": ""NUMBER"", ""number"": ""2"" } ] } },
                    ""untyped"": 5 }") }
            };

            var outputs = service.ProcessCallbackResponse(payload);

            // STRING yields its string, and LIST yields the values of its items, here the NUMBER
            // strings "1" and "2". An entry without a type, such as untyped, is dropped.
            Assert.Equal("Ann", outputs["customer"]);
            Assert.Equal(new List<object> { "1", "2" }, outputs["lines"]);
            Assert.False(outputs.ContainsKey("untyped"));
            // A RUN_FAILED payload with no botOutput yields null, not an empty dictionary.
            Assert.Null(service.ProcessCallbackResponse(new Dictionary<string, object> { { "status", "RUN_FAILED" } }));
        }
    }
}
