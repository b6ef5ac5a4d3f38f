using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Interface to define the use of service for process catalog
    /// </summary>
    public interface IProcessListService
    {
        /// <summary>
        /// Gets the list of process.
        /// </summary>
        /// <param name="credential">
        /// Prirenor credential object
        /// </param>
        /// <returns>
        /// Returns an Xml with the list of process definition.
        /// </returns>
        string GetProcessList(ICredential credential);

        /// <summary>
        /// Gets the process list version
        /// </summary>
        /// <param name="credential">
        /// And ICredential object
        /// </param>
        /// <returns>
        /// Version of the process
        /// </returns>
        string GetProcessListVersion(ICredential credential);
    }
}
