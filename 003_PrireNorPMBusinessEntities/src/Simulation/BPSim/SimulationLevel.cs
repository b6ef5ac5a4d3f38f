namespace Prirenor.PM.BusinessEntities.Simulation.BPSim
{
    /// <summary>
    /// Simulation level stored with a diagram's BPSim data (as its name) and used to pick the
    /// element parameters a level offers. LevelOne is the level a new diagram starts at.
    /// LevelOne and the crumb's Level1..Level4 are other names of Low..Custom, whose values
    /// stand at the positions of Interfaces.SimulationLevel's Level1..Level4.
    /// </summary>
    public enum SimulationLevel
    {
        LevelOne,
        Low = LevelOne,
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
        Scenario,
        TorleLinager,

        // Added: the levels the simulation presenters of PrireNor.PM.UI name.
        Start, Activity, TotalTime, AverageTime, All,

        // The levels crumb's four levels, in their order: other names of Low, Medium, High and Custom.
        Level1 = Low,
        Level2,
        Level3,
        Level4
    }
}
