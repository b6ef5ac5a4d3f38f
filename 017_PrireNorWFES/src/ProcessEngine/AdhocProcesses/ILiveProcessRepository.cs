using Prirenor.Metadata.Process.AdHoc;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses
{
    /// <summary>Provides access to live processes data layer</summary>
    public interface ILiveProcessRepository
    {
        /// <summary> Gets all AdHoc processes in metadata </summary>
        /// <returns>Returns all processes</returns>
        IList<AdhocProcess> GetAll();

        /// <summary> Gets an AdHoc process </summary>
        /// <param name="processId">AdHoc process id</param>
        /// <returns>Returns an AdHoc process</returns>
        AdhocProcess Get(Guid processId);

        /// <summary>  Create an AdHoc process  </summary>
        /// <param name="process">AdHoc process</param>
        void Create(AdhocProcess process);

        /// <summary>  Update an AdHoc process  </summary>
        /// <param name="process">AdHoc process</param>
        void Update(AdhocProcess process);
        /// <summary>
        /// Removes every AdHoc process in the repository, not just a single one.
        /// </summary>
        void PurgeAll();
    }
}
