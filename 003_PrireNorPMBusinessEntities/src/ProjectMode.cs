namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// The way the modeler edits a project: process design (elements stay inside the process pool) or
    /// project management (participants get a default lane and milestone).
    /// </summary>
    public enum ProjectMode
    {
        ProcessDesign,
        ProjectManagement
    }
}
