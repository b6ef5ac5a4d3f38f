namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// What happened to a model file that the main view is told about.
    /// </summary>
    public enum FileEventType
    {
        Create,
        Update,
        Delete,
        ConflictRemoval
    }

    /// <summary>
    /// Detail level of a simulation run.
    /// </summary>
    public enum SimulationLevel
    {
        Level1,
        Level2,
        Level3,
        Level4
    }
}
