/*
 * Exposes one settable SimulationLevel, written with its full BPSim namespace.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    public interface ISimulationPreferences
    {
        Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel SimulationLevel { get; set; }
    }
}
