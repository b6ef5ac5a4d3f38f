namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// A shape or edge of the BPMN plane of a process graphic.
    /// </summary>
    internal class DiagramElement
    {
    }
}
