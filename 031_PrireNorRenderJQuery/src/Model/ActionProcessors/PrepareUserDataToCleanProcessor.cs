/*
 * Handles a user save or user-preferences save in an entity scope. It reads the saved user's name,
 * domain, IDs, delegate list and GUID into public properties. It removes a cache entry keyed by
 * the user's contact e-mail, and writes an audit event when the request sent permission-related
 * attributes. Values sent in the request take precedence over those stored on the entity. The
 * properties keep their values on the instance after ProcessAction returns. Any other action or
 * scope type leaves both instance and request untouched.
 */
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.PAL;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Data;
using System.Collections.Generic;
using PrireNor.EntityManager;
using System;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Newtonsoft.Json;
using Prirenor.Injection;
using PrireNor.Organization.UserDelegate;
using System.Linq;
using System.Data;
using PrireNor.Defs.QueryEngine;
using PrireNor.WFES.Query;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// When delete a user its get the necessary data
    /// to remove the user in all level.
    /// UserRemoverFactory remove the user
    /// </summary>
    class PrepareUserDataToCleanProcessor : ActionHandler
    {
        /// <summary>
        /// Resolved on first use and shared by all instances through the static field.
        /// </summary>
        private static Lazy<IUserDelegationManager> _userDelegationManager = new Lazy<IUserDelegationManager>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service);

        /// <summary>
        /// Request keys are matched by prefix against these names, so both "Roles" and a key such
        /// as "RolesList" count as permission changes.
        /// </summary>
        private static List<string> _auditAttributes = new List<string>() { "Organizations", "idLocation", "Skills", "Positions", "enabled",
                                                                            "CreatedCasesSkipAssigRules", "idArea", "idBossUser", "Roles",
                                                                            "idDelegate", "DelegateEnabled", "enabledForAssignation" };

        #region properties
        public string UserDomain { get; set; }
        public string UserName { get; set; }
        public long IdUser { get; set; }
        public int IdEntity { get; set; }
        public List<int> Delegates { get; set; }
        public List<int> OldDelegates { get; set; }
        public Guid GuidUser { get; set; }
        #endregion

        #region constructor
        /// <summary>
        /// Starts every property at an empty or zero value, so OldDelegates is empty until the
        /// first processed save fills it.
        /// </summary>
        internal PrepareUserDataToCleanProcessor(): base()
        {
            UserDomain = string.Empty;
            UserName = string.Empty;
            IdUser = 0;
            IdEntity = 0;
            Delegates = new List<int>();
            OldDelegates = new List<int>();
            GuidUser = Guid.Empty;
        }
        #endregion
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;

            if (scopeContext is EntityScopeContext)
            {
                if (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES)
                {
                    IBaseEntity userBaseEntity = scopeContext.CurrentScope.getBaseEntity(true);
                    Dictionary<string, object> elements = GetRequestElements(requestInfo);
                    UserName = GetAttributeValue(userBaseEntity, elements, "userName");
                    UserDomain = GetAttributeValue(userBaseEntity, elements, "domain");
                    IdUser = userBaseEntity.getId();
                    IdEntity = userBaseEntity.getIdEnt();
                    Delegates = _userDelegationManager.Value.GetUsersDelegatedByUser((int)IdUser);
                    GuidUser = GetGuidUser(userBaseEntity, IdUser);
                    RemoveAttribWithUserNameId(userBaseEntity, elements, "contactEmail");

                    // OldDelegates is set only while it is still empty, so later saves on this
                    // instance keep the first list. Right after assignment both properties point
                    // to the same list object.
                    if (OldDelegates.Count == 0)
                        OldDelegates = Delegates;

                    LogPermissionChangesIfAny(elements, requestInfo.Credential);
                }
            }
            return requestInfo;
        }

        /// <summary>
        /// The Option parameters receive the dictionary and credential through implicit conversion.
        /// A null argument becomes None, which makes the nested IfSome calls skip logging.
        /// </summary>
        private static void LogPermissionChangesIfAny(LanguageExt.Option<Dictionary<string, object>> modifiedValues,
            LanguageExt.Option<Authentication.CCredential> credential) =>
            modifiedValues.IfSome(mv => FilterAuditAttrib(mv).IfSome(ma =>
            {
                // An event is written only when at least one permission attribute was sent. For
                // example, a request that changes only userName and domain logs nothing.
                if (ma.Count > 0)
                    credential.IfSome(c =>
                    {
                        LogPermissionChanges(ma, c);
                    });
            }
            ));

        /// <summary>
        /// Any non-null dictionary, even an empty one, converts to Some, so the Count check above
        /// is what decides whether to log.
        /// </summary>
        private static LanguageExt.Option<Dictionary<string, object>> FilterAuditAttrib(Dictionary<string, object> mv) =>
            mv.Where(v => _auditAttributes.Exists(s => v.Key.StartsWith(s)))
                    .ToDictionary(i => i.Key, i => i.Value);

        private static void LogPermissionChanges(object mv, Authentication.CCredential c)
        {
            // The event carries the filtered attributes serialized as a JSON object, plus the
            // acting user's name and domain taken from the credential.
            var pcEvent = new PermissionChangesEvent(
                            Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.PermissionChanges.Automatic,
                            JsonConvert.SerializeObject(mv),
                            c.UserName, c.Domain
                            );

            ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Trace.Audit.Logs.IAuditLogger>.Service.
                Log(pcEvent);
        }

        private void RemoveAttribWithUserNameId(IBaseEntity userBaseEntity, Dictionary<string, object> elements, string nameAttrib)
        {
            var attribValue = GetAttributeValue(userBaseEntity, elements, nameAttrib);
            // Nothing is removed when the contact e-mail resolves to null from both the request
            // and the entity.
            if (attribValue != null)
                CCacheManager.GlobalCache.Remove("UNI", attribValue);
        }

        private static string GetAttributeValue(IBaseEntity userBaseEntity, Dictionary<string, object> elements, string attribName)
        {
            // A key present in the request wins even when its value is null; in that case null is
            // returned without consulting the entity.
            return (!elements.ContainsKey(attribName) ? userBaseEntity.getXPath(attribName)?.ToString() : elements[attribName]?.ToString());
        }

        private static Dictionary<string, object> GetRequestElements(RequestInfo requestInfo)
        {
            var data = requestInfo.RequestData;
            var elements = new Dictionary<string, object>();
            // Only ValueTO and MxMUnidirectionalRelationWithoutFilterValueTO items are kept, keyed
            // by XPath. A repeated XPath makes Add throw ArgumentException.
            foreach (IValueTO valueToObject in data)
            {
                if (valueToObject is ValueTO)
                {
                    ValueTO v = valueToObject as ValueTO;
                    elements.Add(v.Xpath, v.Value);
                }
                else if (valueToObject is MxMUnidirectionalRelationWithoutFilterValueTO)
                {
                    MxMUnidirectionalRelationWithoutFilterValueTO v =
                        valueToObject as MxMUnidirectionalRelationWithoutFilterValueTO;
                    elements.Add(v.Xpath, v.Value);
                }
            }
            return elements;
        }

        /// <summary>
        /// Looks up the WFUSER entity list by idUser and uses the first match's GUID. Only when
        /// that lookup throws does it read the guidUser property of the passed entity instead. An
        /// empty result without an exception leaves Guid.Empty.
        /// </summary>
        private static Guid GetGuidUser(IBaseEntity userBaseEntity, long idUser)
        {
            var guidUser = Guid.Empty;
            var strGuidUser = string.Empty;
            try
            {
                var wfUsers = CEntityManager.GetEntity("WFUSER").GetEntityList("idUser", idUser, "", "");
                if (wfUsers != null && wfUsers.Length > 0)
                {
                    guidUser = wfUsers[0].GUID;
                }
            }
            catch (Exception)
            {
                strGuidUser = (userBaseEntity.GetPropertyValue("guidUser") != null) ? userBaseEntity.GetPropertyValue("guidUser").ToString() : "";
            }
            if (!string.IsNullOrEmpty(strGuidUser))
            {
                // new Guid throws FormatException if the fallback property text is not a valid
                // GUID.
                guidUser = new Guid(strGuidUser);
            }
            return guidUser;
        }
    }
}
