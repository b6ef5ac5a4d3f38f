namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// Simulation level stored with a diagram's BPSim data (as its name) and used to pick the
    /// element parameters a level offers. LevelOne is the level a new diagram starts at.
    /// </summary>
    public enum SimulationLevel
    {
        LevelOne,
        Low,
        Medium,
        High,
        Custom
    }
}
