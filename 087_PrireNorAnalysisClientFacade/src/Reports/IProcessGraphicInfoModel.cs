namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Graphic information (BPMN plane and its diagram elements) of a process definition.
    /// </summary>
    internal interface IProcessGraphicInfoModel
    {
    }
}
