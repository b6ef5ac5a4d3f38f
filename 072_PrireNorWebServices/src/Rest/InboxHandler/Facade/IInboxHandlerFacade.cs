using PrireNor.Defs;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.InboxHandler.Facade
{
    /// <summary>
    /// Builds the inbox summary for the calling user.
    /// </summary>
    public interface IInboxHandlerFacade
    {

        /// <summary>
        /// Returns a dictionary of taskStates from the given user credentials
        /// </summary>
        /// <param name="credential"></param>
        /// <returns></returns>
        Dictionary<string, int> GetInboxSummary(ICredential credential);
    }
}
