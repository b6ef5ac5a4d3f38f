using PrireNor.PM.BusinessEntities.BPMN20;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Simulation
{
    /// <summary>
    /// Responsible for initializing the bpsim scenario element parameters in simulation mode.
    /// </summary>
    public interface ISimulationInitializer
    {
        /// <summary>
        /// Generates the default trigger count in start event.
        /// </summary>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="activeScenario">The active scenario.</param>
        void GenerateDefaultTriggerCountInStartEvent(Collaboration collaboration, Scenario activeScenario); 

        /// <summary>
        /// Determines whether [exist trigger count in start event] [the specified collaboration].
        /// </summary>
        /// <param name="collaboration">The collaboration.</param>
        /// <param name="activeScenario">The active scenario.</param>
        /// <returns><c>true</c> if [exist trigger count in start event] [the specified collaboration]; otherwise, <c>false</c>.</returns>
        bool ExistTriggerCountInStartEvent(Collaboration collaboration, Scenario activeScenario); 
    }
}
