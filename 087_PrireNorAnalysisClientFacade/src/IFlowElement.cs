namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// A shape of a process definition (task, event, gateway, artifact) sent to the process viewer.
    /// </summary>
    public interface IFlowElement
    {
    }
}
