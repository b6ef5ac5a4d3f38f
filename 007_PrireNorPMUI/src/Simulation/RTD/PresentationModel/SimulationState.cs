namespace PrireNor.PM.UI.Simulation.RTD.PresentationModel
{
    /// <summary>
    /// Defines the possible states that the simulation has.
    /// </summary>
    internal enum SimulationState
    {
        /// <summary>
        /// The simulation has not yet been started. The initial state of each 
        /// simulation.
        /// </summary>
        NotStarted,

        /// <summary>
        /// The simulation has started.
        /// </summary>
        Running,

        /// <summary>
        /// The user has paused the simulation.
        /// </summary>
        Paused,

        /// <summary>
        /// The simulation finished sucesfully
        /// </summary>
        Completed,   
        
        /// <summary>
        /// The simulation could not be completed for some reason.
        /// </summary>
        Failed
    }
}
