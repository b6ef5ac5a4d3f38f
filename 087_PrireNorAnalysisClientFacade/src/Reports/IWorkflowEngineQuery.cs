/*
 * Reads a workflow's process definition and graphic information, and the possible paths between
 * two tasks given by guid.
 */
namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal interface IWorkflowEngineQuery
    {
        IProcessModel GetProcessDefinition(int idWorkflow);
        
        IProcessGraphicInfoModel GetProcessGraphicInfo(int idWorkflow);
        
        IProcessPathModel GetPossiblePaths(int idWorkflow, string guidTaskFrom, string guidTaskTo);
    }
}
