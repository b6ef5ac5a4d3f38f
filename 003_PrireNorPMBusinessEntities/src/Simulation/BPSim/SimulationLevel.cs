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
        Custom,

        // Added: the levels the simulation screens of PrireNor.PM.UI.Controls name (results, crumb, editors).
        Resource,
        Agent,
        Simulation,
        Baseline,
        Process,
        Elements,
        ProcessLevel,
        Level1,
        Level2,
        Level3,
        Level4,
        Scenario,
        TorleLinager,

        // Added: the levels the simulation presenters of PrireNor.PM.UI name.
        Start, Activity, TotalTime, AverageTime, All
    }
}
