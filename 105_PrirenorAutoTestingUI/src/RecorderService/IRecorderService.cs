using System.ServiceModel;
using System.ServiceModel.Web;
using Prirenor.AutoTesting.Scenario.Model.Recorder;

namespace Prirenor.AutoTesting.UI.RecorderService
{
    /// <summary>
    /// Contract of the recorder host: the browser recorder posts its recorded requests to be saved
    /// as a scenario, or a scenario to be run, as JSON.
    /// </summary>
    [ServiceContract]
    internal interface IRecorderService
    {
        /// <summary>
        /// The scenario header (JSON) comes in the query, the recorded requests (a JSON string) as the
        /// body: Mono's host cannot read two parameters from one wrapped JSON body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SendRecordedRequests?header={header}", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        SendRecordedRequestsModel SendRecordedRequests(string header, string requests);

        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        RunScenarioResponseModel RunScenario(string scenario);

        /// <summary>
        /// Answers the browser's cross-origin preflight.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void AddHeaders();
    }
}
