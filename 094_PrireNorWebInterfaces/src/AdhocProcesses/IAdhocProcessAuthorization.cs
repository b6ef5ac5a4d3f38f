using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Metadata.ProcessEngine.Assignations;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Organization;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;

namespace PrireNor.Web.Interfaces.AdhocProcesses
{

    /// <summary>
    /// Filters live processes down to the ones the credential's user may access.
    /// </summary>
    public interface IAdhocProcessAuthorization
    {
        /// <summary>
        /// Gets all live Processes by a category id for an user 
        /// </summary>
        /// <param name="categoryId">Category id</param>
        /// <param name="credential">The credential object</param>
        /// <returns>A list of AdhocProcess or empty</returns>        
        List<AdhocProcess> GetAdhocProcessesByCategory(Guid? categoryId, ICredential credential);

        /// <summary>
        /// Gets all liveprocesses without category for an user 
        /// </summary>
        /// <param name="credential">The credential object</param>
        /// <returns>A list of AdhocProcess or empty</returns>        
        List<AdhocProcess> GetAdhocProcessesWithoutCategory(ICredential credential);

        /// <summary>
        /// Gets all liveprocesses authorized for an user 
        /// </summary>
        /// <param name="credential">The credential object</param>
        /// <returns>A list of AdhocProcess or empty</returns>        
        List<AdhocProcess> GetAuthorizedAdhocProcesses(ICredential credential);

        /// <summary>
        /// Gets a liveprocess authorized for an user 
        /// </summary>
        /// <param name="processId">The liveProcess identifier</param>
        /// <param name="credential">The credential object</param>
        /// <returns>A AdhocProcess or null</returns>        
        AdhocProcess GetAuthorizedAdhocProcess(Guid processId, ICredential credential);

        /// <summary>
        /// Gets all liveprocesses authorized for an users
        /// </summary>
        /// <param name="credential">The credential object</param>
        /// <param name="categoryId">Selected category by the user for reports</param>
        /// <returns>A collection of the live processes that the user can see in the reports section</returns>        
        IEnumerable<AdhocProcess> GetAuthorizedAdhocProcessesForReports(ICredential credential, Guid? categoryId);
    }
}
