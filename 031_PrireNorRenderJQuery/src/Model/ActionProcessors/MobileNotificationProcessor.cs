/*
 * Sends favorite-type push notifications about the current case to the other assigned users who
 * have that case among their favorites. The constructor resolves the notifications manager, case
 * state manager and query facade once per instance. ProcessAction hands the notifications manager
 * a deferred function rather than a built list. The case users are looked up, and the per-user
 * favorites query runs, only when that function is invoked. The function assumes a
 * CaseScopeContext with a case ID, so a different context type fails with an invalid cast when it
 * runs.
 */
using Prirenor.Injection;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Web.Interfaces.Interop;
using PrireNor.Interop.PushNotifications;
using PrireNor.Web.Interfaces.Process.Models;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.User.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using System.Data;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Sends push notifications to the mobile devices of the users following a case
    /// </summary>
    class MobileNotificationProcessor : ActionHandler
    {

        private static RenderTrace log = new RenderTrace(typeof(UpdateDataContextProcessor)); 
        
        private readonly INotificationsManager _interopMobileNotificacionFacade;
        private ICaseStateManager _caseStateManager;
        private IQueryFacade _queryFacade;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MobileNotificationProcessor()
        {
            _interopMobileNotificacionFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<INotificationsManager>.Service;
            _caseStateManager = ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseStateManager>.Service;
            _queryFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IQueryFacade>.Service;
        }

        #endregion
        #region Override methods

        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", requestInfo);

            
            SendMobileNotification(requestInfo);
            
            log.LogReturnValue("ProcessAction", requestInfo);
            return requestInfo;
        }
        #endregion

        #region Private methods

        private void SendMobileNotification(RequestInfo requestInfo)
        {
            // Sends a follow low immediately
            _interopMobileNotificacionFacade.SendPushNotification(SendNotification(requestInfo), MobileNotificationType.FAVORITE);
        }

        /// <summary>
        /// Returns a closure over requestInfo; none of the body below executes until the returned
        /// function is called.
        /// </summary>
        private Func<List<MobileNotification>> SendNotification(RequestInfo requestInfo) => () =>
        {
            var notifications = new List<MobileNotification>();
            var scopeContext = (CaseScopeContext)requestInfo.RequestContext.CurrentScopeContext;
            // Value throws InvalidOperationException if IdCase is null, so the case scope must
            // carry a case ID.
            var idCase = scopeContext.IdCase.Value;
            var idWorkItem = scopeContext.Workitem.Id;
            var environmentToken = CSettingsFactory.Settings["Environment_GUID"];
            // Only the Assignees list of the returned users object is used below, and each
            // assignee costs one query.
            var usersAndfollowLows = _caseStateManager.GetUsers(scopeContext.Process.WorkingCredential, idCase);

            // Holds each environment:user:type key already queued. A user who appears more than
            // once among the assignees, or whose query returns several matching rows, still gets
            // only one notification.
            var sendedGUIDS = new List<string>();

            foreach (AssigneesVO user in usersAndfollowLows.Assignees)
            {
                var queryResults = GetData(idCase.ToString(), user.IdUser, scopeContext.Process.WorkingCredential);
                foreach (DataRow row in queryResults.Data.Tables[QueryConsts.CaseTable].Rows)
                {
                    var caseId = row["IDCASE"].ToString();
                    // Skips the user who performed the action and any row for another case. For
                    // example, with idCase 42, a row whose IDCASE is 17 is ignored.
                    if (user.IdUser != scopeContext.Process.WorkingCredential.UserId && caseId == idCase.ToString())
                    {
                        // The key joins the environment token, the user GUID and the lower-cased
                        // type name with colons, so it always ends in ":favorite".
                        var toSend = environmentToken + ":" + user.GuidUser + ":" + MobileNotificationType.FAVORITE.ToString().ToLower();

                        if (!sendedGUIDS.Contains(toSend))
                        {
                            sendedGUIDS.Add(toSend);
                            notifications.Add(MobileNotificationBuilder.BuildFavoriteNotification(idCase.ToString(), idWorkItem.ToString(), user.GuidUser, toSend, environmentToken));
                        }
                    }
                }
            }
            return notifications;
        };

        /// <summary>
        /// Builds a cases query restricted to one user and to cases that user marked as favorite.
        /// It runs with the acting user's credential and the current culture.
        /// </summary>
        private QueryResultsHandler GetData(string idCase, int userId, PrireNor.Authentication.CCredential credential)
        {
            QueryDefinition definition = new CaseQueryDefinition();
            // It indicates that we want to get only the instances for generate the alerts when is appropriate
            definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_AllUsers, "ALL");
            // It prevents that some row be present many times because the user have many roles with permissions over the case
            definition.AddExactSearchParameter(EQueryEngineInternalParam.IDUSERS, userId);
            // It indicates that we are interested in favorites cases
            definition.AddExactSearchParameter(EQueryEngineInternalParam.Case_UserFavorites, true);

            return _queryFacade.ExecuteQuery(EQueryClass.CASES, definition, credential, WFES.Query.CultureInformation.CurrentCulture());
        }

        #endregion

    }
}
