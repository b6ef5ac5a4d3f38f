namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Defnition of process interface
    /// </summary>
    public interface IProcessDefinitionManager
    {
        /// <summary>
        /// Get the definition of an process in a proper structure
        /// </summary>
        /// <param name="idProcess">Id of process to get</param>
        /// <returns>A JSON structure for definition of the process</returns>
        string GetProcessDefinition(int idProcess);

        /// <summary>
        /// Returns the diagram layout of the process as JSON.
        /// </summary>
        string GetProcessGraphicInfoDefinition(int idProcess);

        /// <summary>
        /// Get All paths between 2 tasks.
        /// </summary>
        /// <param name="taskFrom">Task to start</param>
        /// <param name="taskTo">Task to go</param>
        string GetAllPathsFromTask(int idProcess, string taskFrom, string taskTo);
    }

    /// <summary>
    /// Empty type used only as the declared return type of path queries.
    /// </summary>
    internal class IProcessPathModel
    { }

}
