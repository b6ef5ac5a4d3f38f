/*
 * Holds the simulation level chosen in the UI, which starts at Activity. The class is marked as
 * the default ISimulationPreferences implementation with singleton lifetime, so consumers resolved
 * through the injector share one instance and see level changes made by any of them.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.PM.BusinessEntities.Interfaces;
using Prirenor.Injection.Attributes;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;

namespace PrireNor.PM.UI.Logic
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class SimulationPreferences : ISimulationPreferences
    {
        /// <summary>
        /// Simulation level
        /// </summary>
        private SimulationLevel _simulationLevel;

        public SimulationPreferences()
        {
            // Activity stays in effect until a caller assigns another level.
            _simulationLevel = SimulationLevel.Activity;
        }

        /// <summary>
        /// Simulation level 
        /// </summary>
        public SimulationLevel SimulationLevel
        {
            get { return _simulationLevel; }
            set { _simulationLevel = value; }
        }
    }
}
