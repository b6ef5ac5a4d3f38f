using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities.Searches;
using PrireNor.Defs;

namespace PrireNor.Web.Interfaces.User
{
    /// <summary>
    /// Defines the method for searches handlers
    /// </summary>
    public interface ISearches
    {
        /// <summary>
        /// Gets the mySearches list
        /// </summary>
        /// <param name="credential">Logged user credentials</param>
        /// <returns>the list of mysearch instances</returns>
        IEnumerable<MySearch> GetMySearches(ICredential credential);

        /// <summary>
        /// Gets the MySearch instance
        /// </summary>
        /// <param name="guidSearch">The search id</param>
        /// <param name="credential">Logged user credentials</param>
        /// <returns>The MySearch instance</returns>
        MySearch GetSearchById(Guid guidSearch, ICredential credential);
    }
}
