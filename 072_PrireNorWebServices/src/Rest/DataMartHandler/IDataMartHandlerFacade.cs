/*
 * Declares thirteen data queries that all return strings. Eleven take a filters string and two
 * take an integer process id. The contract fixes neither the filter format nor the result format,
 * so each implementation must define both.
 */
namespace PrireNor.Web.Services.Rest.DataMartHandler
{
    public interface IDataMartHandlerFacade
    {
        string ConstantUserDistribution(string filters);
        string ArrivalProfileDistribution(string filters);
        string SampleArrivalProfileDistribution(string filters);
        string ActivityProcessTimeConstantCase(string filters);
        string ActivityProcessTimeConstantTask(string filters);
        string ActivityProcessTimeArrivalProfileCase(string filters);
        string ActivityProcessTimeArrivalProfileTask(string filters);
        string ActivityProcesstimeSampleArrivalCase(string filters);
        string GetProcessGraphicInfo(int processId);
        string ProcessDefinition(int processId);
        string UserCostHistory(string filters);
        string SequenceFlowProbabilityTask(string filters);
        string ActivityProcesstimeSampleArrivalTask(string filters);
    }
}
