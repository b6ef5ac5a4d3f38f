/*
 * Declares one lookup of process shortcuts for a credential.
 */
using PrireNor.Defs;
using Prirenor.Metadata.Entities.Shortcuts;
using System.Collections.Generic;

namespace PrireNor.Web.Interfaces.User
{
    /// <summary>
    /// Suggested Searches
    /// </summary>
    public interface ISuggested
    {
        /// <summary>
        /// Returns a sequence of ProcessShortcut, not a list.
        /// </summary>
        IEnumerable<ProcessShortcut> GetSuggested(ICredential credential);
    }
}
