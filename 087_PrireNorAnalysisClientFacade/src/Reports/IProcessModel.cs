namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Process definition (its flow elements and artifacts) sent to the process viewer.
    /// </summary>
    internal interface IProcessModel
    {
    }
}
