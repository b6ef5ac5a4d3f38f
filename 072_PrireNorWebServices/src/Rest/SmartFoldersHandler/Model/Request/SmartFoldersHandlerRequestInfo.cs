/*
 * Adds the parsed action to the context, credential and culture held by the base request info, so
 * each request object carries the operation it was built for. The controller creates one of these
 * per request, using the action it has already parsed from the query.
 */
using System;
using System.Web;
using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.SmartFoldersHandler.Controller;

namespace PrireNor.Web.Services.Rest.SmartFoldersHandler.Model.Request
{
    /// <summary>
    /// This class maintains all the information of the request in abstract way
    /// </summary>
    public class SmartFoldersHandlerRequestInfo : BaseRequestInfo
    {
        /// <summary>
        /// Set only by the constructor here. The controller's switches read the action from
        /// SmartFolderHandlerModel instead.
        /// </summary>
        private SmartFoldersHandlerActions _action;
        public SmartFoldersHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Constructs the request info 
        /// </summary>
        /// <param name="context">The http context that originated this call</param>
        /// <param name="credential">The user credentials</param>
        /// <param name="i18nLocale">The culture of the request</param>
        /// <param name="action">The operation to perform</param>
        public SmartFoldersHandlerRequestInfo(HttpContext context, CCredential credential, System.Globalization.CultureInfo i18nLocale, SmartFoldersHandlerActions action)
            : base(context, credential, i18nLocale)
        {
            _action = action;
        }
    }
}
