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
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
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
