namespace PrireNor.PM.UI.Controls.Simulation
{
    /// <summary>
    /// Defines the element parameter types shown in the editor.
    /// </summary>
    public enum UIElementParameterType
    {
        /// <summary>
        /// Control shown first; All selects every parameter type at once.
        /// </summary>
        Control,
        Cost,
        Priority,
        Property,
        Resource,
        Time,
        All,
        // Added: the probability icon of outgoing flows the simulation diagram of PrireNor.PM.UI shows.
        Probability
    }
}
