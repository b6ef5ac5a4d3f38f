namespace PrireNor.PM.BusinessEntities.Common
{
    /// <summary>
    /// Groups of element types (the palette sections).
    /// </summary>
    public enum ElementTypeCategory
    {
        Diagrams,
        Swimlanes,
        Tasks,
        Subprocesses,
        StartEvents,
        IntermediateEvents,
        EndEvents,
        Gateways,
        Data,
        Connectors
    }
}
