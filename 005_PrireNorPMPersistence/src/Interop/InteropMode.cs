namespace PrireNor.PM.Persistence.Interop
{
    /// <summary>
    /// Formats a model can be imported from or exported to through the InteropManager.
    /// </summary>
    public enum InteropMode
    {
        XPDL,
        EngineXML2BAVStructure
    }
}
