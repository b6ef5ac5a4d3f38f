using PrireNor.Defs;

using System.Collections.Generic;
using Prirenor.Web.Interfaces.Collections.Model;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using System;

namespace Prirenor.Web.Interfaces.Collections
{
    /// <summary>
    /// Virtual collections manager interface
    /// </summary>
    public interface IVirtualCollectionManager
    {
        /// <summary>
        /// Gets the list of virtual collections for public
        /// </summary>
        /// <param name="credential">Credential with execution context</param>
        /// <returns>List of virtual collections</returns>
        List<VirtualCollectionVO> GetVirtualCollections(ICredential credential);

        /// <summary>
        /// Gets the data for the specified virtual collection
        /// </summary>
        /// <param name="guidVirtualCollection">Virtual collection guid</param>
        /// <param name="credential">Credential with execution context</param>
        /// <param name="parameters">Parameters</param>
        CollectionsDataFiltered GetVirtualCollectionData(Guid guidVirtualCollection, ICredential credential, ParameterDataCollectionsVO parameters);
    }
}
