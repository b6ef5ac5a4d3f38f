/*
 * Both tests start a LocalServer with a fixed answer and call a caller against its address. The
 * REST test loads the one-request scenario into a RequestModel, posts it, and runs the workflow
 * assert on the parsed answer. The SOAP test posts an envelope and checks both the request the
 * server recorded and a path queried from the answer.
 */
using System.Linq;
using System.Net;
using Prirenor.AutoTesting.Scenario.Model;
using Prirenor.AutoTesting.Scenario.Model.Request;
using Prirenor.AutoTesting.Scenario.Operations;
using Prirenor.AutoTesting.Scenario.Runner;
using Prirenor.AutoTesting.Scenario.Runner.Caller;
using Xunit;
using Assert = Xunit.Assert;

namespace Prirenor.AutoTesting.Tests
{
    /// <summary>
    /// The scenario engine's callers: a scenario request is replayed by the REST and SOAP callers against a local
    /// server, and its workflow assert is checked on the answer (the whole run through the facade is
    /// in Prirenor.AutoTesting.UI.Tests).
    /// </summary>
    public class ScenarioReplayTests
    {
        /// <summary>
        /// The scenario has one request, a NEWCASE post with two parameters, whose workflow assert
        /// expects a "success" answer.
        /// </summary>
        private const string Scenario =
            "{\"name\":\"NewCaseScenario\",\"type\":\"process\",\"version\":\"1.2\",\"requests\":[{\"taskName\":\"Create case\"," +
            "\"action\":\"NEWCASE\",\"url\":\"Rest/Cases/NewCase\",\"params\":{\"idWfClass\":\"3\",\"user\":\"admin\"}," +
            "\"assert\":[{\"type\":\"workflow\",\"elements\":[{\"equals\":{\"type\":\"success\"}}]}]}]}";

        private static ResponseModel Replay(LocalServer server, out RequestModel request)
        {
            // Single fails if the scenario does not hold exactly one request.
            var section = ScenarioModel.Load(Scenario).Requests.Single();
            // The server's address becomes the host, so the section's relative URL is called on
            // the local server.
            request = new RequestModel(server.Address, section, new CookieContainer(), 10000);
            var caller = new RestCaller(new RequestWrapper());
            // The caller gets the host, the URL, the parameters, the cookies and the timeout one
            // by one, taken from the request model and the section.
            var text = caller.Invoke(RequestVerb.Post, request.Host, section.Url, section.InputParams, request.Cookie, request.Timeout);
            return new ResponseModel(text);
        }

        [Fact]
        public void ErrorAnswerToAScenarioExpectingSuccessFailsTheWorkflowAssert()
        {
            // The server answers an error status with a message, the opposite of what the scenario
            // expects.
            using (var server = new LocalServer("{\"status\":\"error\",\"message\":\"No such class\"}", "application/json"))
            {
                var response = Replay(server, out var request);

                // The workflow assert throws on the mismatch, and its inner exception carries the
                // server's message.
                var ex = Assert.Throws<AssertWorkflowException>(() => new ExecuteWorkflowAssert().Execute(request, response, null));
                Assert.Contains("No such class", ex.InnerException.Message);
            }
        }

        [Fact]
        public void SoapRequestIsPostedWithItsActionAndTheXmlAnswerIsQueried()
        {
            const string envelope =
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<createCases xmlns=\"http://tempuri.org/\"><caseInfo>1</caseInfo></createCases></soap:Body></soap:Envelope>";
            const string answer =
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><createCasesResponse>" +
                "<processes><process><processId>7</processId><processRadNumber>P-7</processRadNumber></process></processes>" +
                "</createCasesResponse></soap:Body></soap:Envelope>";
            using (var server = new LocalServer(answer, "text/xml"))
            {
                var caller = new SoapCaller(new RequestWrapper());
                // The whole envelope goes in as a single parameter named "xmlData".
                var parameters = new RequestParamsModel { { "xmlData", envelope } };
                var response = new ResponseModel(caller.Invoke(RequestVerb.Post, server.Address, "webservices/workflowbase.asmx", parameters, new CookieContainer(), 10000));

                var sent = server.Requests.Single();
                // The service path is joined to the server address, so it arrives as an absolute
                // path.
                Assert.Equal("/webservices/workflowbase.asmx", sent.Path);
                Assert.Equal("text/xml; charset=utf-8", sent.ContentType);
                // The SOAPAction header joins the namespace of the body's first element with that
                // element's name.
                Assert.Equal("http://tempuri.org/createCases", sent.Headers["SOAPAction"]);
                Assert.Contains("<caseInfo>1</caseInfo>", sent.Body);
                // The double dot stands where createCasesResponse sits in the answer, so the path
                // reaches processId without naming that element.
                Assert.Equal("7", response.Query("soap:Envelope.soap:Body..processes.process.processId"));
            }
        }
    }
}
