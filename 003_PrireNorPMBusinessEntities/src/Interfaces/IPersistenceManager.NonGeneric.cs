using PrireNor.PM.BusinessEntities.BackwardCompatibility;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Interface to handle how should be loaded and persisted the projects
    /// </summary>
    public interface IPersistenceManager
    {
        /// <summary>
        /// Method to persist the project to disk
        /// </summary>
        /// <param name="project">Project to persist</param>
        void Persist(Project project);

        /// <summary>
        /// Method to load project from disk
        /// </summary>
        /// <param name="project">Project to load to</param>
        /// <returns>Project loaded from memory</returns>
        Project Load(Project project);
    }
}
