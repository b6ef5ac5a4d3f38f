namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Process definitions and paths, returned as strings.
    /// </summary>
    public interface IProcessDefinitionManager
    {
        /// <summary>
        /// Returns the process definition
        /// </summary>
        /// <param name="idProcess">
        /// Id of the process
        /// </param>
        /// <returns>
        /// String with the process definition
        /// </returns>
        string GetProcessDefinition(int idProcess);

        /// <summary>
        /// Returns the process graphic info definition
        /// </summary>
        /// <param name="idProcess">
        /// Id process
        /// </param>
        /// <returns>
        /// String of the process metadata
        /// </returns>
        string GetProcessGraphicInfoDefinition(int idProcess);

        /// <summary>
        /// Returns all the paths of a process
        /// </summary>
        /// <param name="idProcess">
        /// Id of the process
        /// </param>
        /// <param name="taskFrom">
        /// The task from
        /// </param>
        /// <param name="taskTo">
        /// The task to
        /// </param>
        /// <returns>
        /// String with the definition of the paths
        /// </returns>
        string GetAllPathsFromTask(int idProcess, string taskFrom, string taskTo);
    }
}
