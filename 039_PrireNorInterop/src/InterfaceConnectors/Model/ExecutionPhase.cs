namespace PrireNor.Interop.InterfaceConnectors.Model
{
    /// <summary>
    /// Enumeration ExecutionPhase
    /// </summary>
    public enum ExecutionPhase
    {
        /// <summary>
        /// Which side of a connector action is being handled.
        /// </summary>
        Inputs,
        Outputs
    }
}
