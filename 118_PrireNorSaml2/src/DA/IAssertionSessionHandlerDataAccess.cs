using System.Collections.Generic;
using PrireNor.Saml2.DA.Model;

namespace PrireNor.Saml2.DA
{
    /// <summary>
    /// The SAML2 sessions kept in the database.
    /// </summary>
    public interface IAssertionSessionHandlerDataAccess
    {
        /// <summary>
        /// Returns the rows written (1).
        /// </summary>
        int Create(AssertionSessionHandler assertionSessionHandler);

        /// <summary>
        /// Null when there is none.
        /// </summary>
        AssertionSessionHandler FindByAssertionId(string assertionId);

        /// <summary>
        /// Null when there is none.
        /// </summary>
        AssertionSessionHandler FindByHttpSessionId(string httpSessionId);

        /// <summary>
        /// The sessions of "domain\username", newest first; empty when there is none.
        /// </summary>
        List<AssertionSessionHandler> FindByDomainAndUsername(string domainAndUsername);

        int RemoveByHttpSessionId(string httpSessionId);

        int RemoveBySessionIndex(string sessionIndex);
    }
}
