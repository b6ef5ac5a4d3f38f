/*
 * Returns the active work item counts for the user behind a credential, keyed by string, after
 * loading that user through CUserWFBiz with the credential's domain and user name.
 */
using System.Collections.Generic;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Services.Rest.InboxHandler.Model;

namespace PrireNor.Web.Services.Rest.InboxHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class InboxHandlerFacade : IInboxHandlerFacade
    {
    	    /// <summary>
    	    /// A single instance serves all callers, because the facade is declared with a
    	    /// singleton lifetime.
    	    /// </summary>
    	    private CItemWFBiz wfBiz;

        public InboxHandlerFacade()
        {
            wfBiz = new CItemWFBiz();
        }

        public Dictionary<string, int> GetInboxSummary(ICredential credential)
        {
            CUser user = GetUser(credential);
            return wfBiz.CountAllActiveUserWorkitems(user, false);        
        }

        private CUser GetUser(ICredential credential)
        {
            CUserWFBiz user = new CUserWFBiz();
            string domain = credential.Domain;
            // An empty Domain falls back to the "domain" entry of the credential's user
            // properties.
            domain = domain.Length == 0 ? credential.UserProperties["domain"].ToString() : domain;
            user.LoadUser(domain, credential.UserName);
            return user;        
        }
    }
}
