using PrireNor.PAL;
using System;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud
{
    /// <summary>
    /// Interface ISapCloudManager
    /// </summary>
    public interface ISapCloudManager
    {
        /// <summary>
        /// Executes the connector action.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="appEntityGuid"></param>
        /// <param name="idSapCloudInstance"></param>
        void ExecuteSapCloudAction(IScopeable scope, Guid? appEntityGuid, Guid idSapCloudInstance);
    }
}
