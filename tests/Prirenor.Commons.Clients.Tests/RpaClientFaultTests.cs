using System.Collections.Generic;
using System.Net;
using Prirenor.Commons.Clients.RPA.AAE;
using Prirenor.Commons.Clients.RPA.UiPath;
using Xunit;

namespace Prirenor.Commons.Clients.Tests
{
    /// <summary>The RPA clients' failure and empty-input paths.</summary>
    public class RpaClientFaultTests
    {
        // A refused strategy start reports the server's status, not OK.
        [Fact]
        public void UiPath_StartJobWithStrategyFails_ExceptionCarriesTheResponseStatus()
        {
            using (var server = new LocalServer((409, @"{""message"":""No robots available"",""errorCode"":1002}")))
            {
                var ex = Assert.Throws<UiPathServiceException>(() =>
                    new UiPathService(server.Address.TrimEnd('/')).StartJobWithStrategy("tok", "rel-9", "All", new int[0], 0));

                Assert.Equal("No robots available", ex.Message);
                Assert.Equal(HttpStatusCode.Conflict, ex.StatusCode);
            }
        }

        // A bot whose file declares no variables is deployed with an empty input map.
        [Fact]
        public void AaeA2019_DeployBotWithoutVariables_SendsEmptyInputs()
        {
            using (var server = new LocalServer((200, @"{""workItemTemplateName"":""none""}")))
            {
                var service = new AaeService_a2019(server.Address + "v1/", "A2019");

                var result = service.ProcessInputBotDeploy(new Dictionary<string, object> { { "invoice", "F-7" } }, "aa-tok", 5);

                Assert.Empty((Dictionary<string, object>)result["botInput"]);
            }
        }
    }
}
