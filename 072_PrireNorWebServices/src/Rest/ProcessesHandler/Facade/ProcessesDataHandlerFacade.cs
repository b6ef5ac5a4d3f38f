/*
 * Serves case data queries for web handlers. Each public method first resolves the caller's
 * credential from the HTTP context through the authentication service. It then hands that
 * credential and the request arguments to the case state manager and returns the manager's result
 * as is.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens;
using System.Net.Http;
using System.ServiceModel;
using System.Web;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.BL;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    /// <summary>
    /// Pairs a numeric case id with the Guid of a favorite entry.
    /// </summary>
    class FavoriteInfo
    {
        public int IdCase;
        public Guid GuidFavorite;
    }

    class TaskState
    {
        /// <summary>
        /// Task state names held as literal text; ALL_STATE is lowercase while the others are
        /// PascalCase.
        /// </summary>
        public const string EXTENDED_EXPIRED_STATE = "ExtendedExpired";
        public const string EXPIRED_STATE = "Expired";
        public const string EXPIRES_TODAY_STATE = "ExpiresToday";
        public const string EXPIRES_FUTURE_STATE = "ExpiresInTheFuture";
        public const string ALL_STATE = "all";
    }

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ProcessesDataHandlerFacade : IProcessesDataHandlerFacade
    {
       
        private readonly ICaseStateManager _casesStateManager;
        private readonly PrireNor.Authentication.Service.IAuthenticationService _authentication;

        public ProcessesDataHandlerFacade(Interfaces.BL.ICaseStateManager caseStateManager, PrireNor.Authentication.Service.IAuthenticationService authentication)
        {
            _casesStateManager = caseStateManager;
            _authentication = authentication;
        }

        public Interfaces.Entities.Model.CollectionsDataFiltered GetCaseData(HttpContext context, Web.Interfaces.Entities.Model.EnumCaseStateType caseStateType, Interfaces.Entities.Model.PaginationInf pagInf, string orderField, string order, string orderType, int idWorkflow, int idCase, string taskState, bool isMobileDevice)
        {
            var credential = _authentication.LoadCredential(context);
            // Paging, ordering, workflow, case and task state filters travel as one value object;
            // the fifth argument is fixed to true on every call.
            var parametersOrder = new Interfaces.Entities.Model.CaseStateParamsVO(pagInf, orderField, order, orderType, true, idWorkflow, idCase, caseStateType, taskState);
            return _casesStateManager.GetMyCaseData(credential, parametersOrder);
        }

        public List<Interfaces.Process.Models.AssigneesAndEventsVO> AssigneesAndEvents(HttpContext context, string idCases)
        {
            var credential = _authentication.LoadCredential(context);
            // The idCases string is passed through without parsing, so its format is whatever the
            // case state manager expects.
            return _casesStateManager.AssigneesAndEvents(credential, idCases);
        }
    }
}
