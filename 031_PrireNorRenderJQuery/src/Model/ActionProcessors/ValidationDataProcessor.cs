/*
 * Validates user data before a SAVEUSER or SAVEUSERPREFERENCES request on an entity scope is
 * saved, throwing an exception to stop the save. It checks the caller's permission and strips
 * script-like text from string-typed WFUSER attributes. It forces expiredAccount to true when the
 * user's domain forces a password change, and checks email, domain and user name formats. It also
 * checks the license before adding a new user, rejects a domain and user name held by another
 * user, and validates the delegate when delegation is on. Other actions and non-entity contexts
 * pass through untouched.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using PrireNor.Authentication.Service;
using PrireNor.Authorization.Services;
using PrireNor.Defs;
using PrireNor.Defs.Authorization;
using PrireNor.EntityManager.Entities;
using PrireNor.Globalization;
using PrireNor.Organization;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model.Data;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Validations.Format;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.DA.Defs;
using PrireNor.EntityManager;
using PrireNor.Defs.Authentication;
using PrireNor.Organization.UserDelegate;
using PrireNor.BL.ExceptionManagement;
using Prirenor.Persistence;
using Prirenor.Interfaces.Licensing;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Forms;
using Prirenor.Injection;
using Prirenor.MD.BusinessEntities.Security;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using BaseException = PrireNor.Render.JQuery.ExceptionManagement.BaseException;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Class to validate the data of UserManager
    /// </summary>
    internal class ValidationDataProcessor : ActionHandler
    {
        #region constants
        /// <summary>
        /// Admin user Id
        /// </summary>
        public const int UserAdmin = 1;

        /// <summary>
        /// Role id checked with Credential.IsInRole. A caller in this role, like user id 1, passes
        /// the preferences edit check for any user.
        /// </summary>
        public const int BAAdministratorRol = 9999;
        #endregion
        // Private atttributes
        private IUserManager _oUserManager;

        private IValidatorFormat _validatorFormat;

        private static readonly RenderTrace log = new RenderTrace(typeof(ValidationDataProcessor));

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal ValidationDataProcessor()
        {
            // The user manager is made by a factory once per processor instance. Lookups by id and
            // by domain and name both go through it.
            _oUserManager = ServiceLocator
            .GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service
            .CreateUserManager();

            _validatorFormat =  ServiceLocator.GlobalLazyComponentForLegacyCode<IValidatorFormat>.Service;
        }

        #endregion

        #region ActionHandler Members
        /// <summary>
        /// Process an Action
        /// </summary>
        /// <param name="requestInfo">Request Info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", requestInfo);
            ScopeContext currentContext = requestInfo.RequestContext.CurrentScopeContext;

            // A missing data context stops every request, before the context type or the action is
            // looked at.
            if (currentContext.DataContext == null)
            {
                throw new ArgumentNullException("Data Context");
            }

            EntityScopeContext entityScopeContext = currentContext as EntityScopeContext;
            if (entityScopeContext != null)
            {
                // The permission check runs first, so a refused caller gets no validation or
                // lookup errors.
                if (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES)
                {
                    // Check user permissions
                    CheckUserPermissions(requestInfo);

                    //Get current user 
                    CUser user = null;
                    // The user is loaded only under PrireNor authentication and for an existing
                    // user, meaning one with a surrogate key. Otherwise user stays null, and the
                    // expiredAccount override below is skipped.
                    if (ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentAuthenticationType() == EAuthenticationType.PrireNor
                        && entityScopeContext.SurrogateKey.HasValue)
                        user = _oUserManager.getUser(entityScopeContext.SurrogateKey.Value);

                    // elements maps each value's Xpath to its cleaned string and feeds the format,
                    // uniqueness and delegate checks. Values sent in this request win over those
                    // stored on the entity.
                    Dictionary<string, string> elements = new Dictionary<string, string>();
                    foreach (IValueTO data in requestInfo.RequestData)
                    {
                        if (data is ValueTO)
                        {
                            ValueTO valueTo = data as ValueTO;
                            // Null values are left out of elements, so such a field is later read
                            // from the entity instead.
                            if (valueTo.Value != null)
                            {
                                string value = RemoveInvalidScriptTags(valueTo.Xpath, valueTo.Value.ToString());
                                if(valueTo.Value.ToString() != value)
                                {
                                    valueTo.Value = value;                                    
                                }
                                // Dictionary.Add throws ArgumentException if two values share an
                                // Xpath.
                                elements.Add(valueTo.Xpath, valueTo.Value.ToString());
                            }
                        }
                        else if (data is UserAuthTO)
                        {
                            UserAuthTO userAuthTo = data as UserAuthTO;
                            // This is an exact match, unlike the EndsWith match in
                            // UserAuthDataStorer. When forced, the value becomes the string
                            // "true", which the storer later converts to bool.
                            if (userAuthTo.Xpath.Equals("expiredAccount"))
                            {
                                if (user != null && ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.IsForcePasswordChangeEnabled(user.Domain))
                                {
                                    userAuthTo.Value = "true";
                                }
                            }
                        }
                    }

                    //Validate data
                    ValidateData(elements);

                    // A null surrogate key means a new user, and only then is the license user
                    // limit consulted.
                    if (entityScopeContext.SurrogateKey == null)
                    {
                        if (!ServiceLocator.GlobalLazyComponentForLegacyCode<ILicensingRuntime>.Service.CanAddNewUser())
                        {
                            //Throw a exception when you have used a new user out of a boundaries
                            string errorMessage = ServiceLocator
                            .GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                            .GetResource(Thread.CurrentThread.CurrentUICulture.Name, "CUserManager_LicenseUserLimit");

                            // The resource text is formatted with an empty argument, so any {0}
                            // placeholder is filled with nothing.
                            throw new BLException((BaseApplicationException.ENumberError)910, string.Format(errorMessage, ""));
                        }
                    }

                    // If only one of userName and domain is in the request, the other is read from
                    // the entity, so the lookup always gets a full pair.
                    if (elements.ContainsKey("userName") || elements.ContainsKey("domain"))
                    {
                        // Only the userform and self service profile has the surrogatekey setted.
                        string userName = elements.ContainsKey("userName")
                                               ? elements["userName"]
                                               : currentContext.CurrentScope.getBaseEntity(true).getXPath("userName").ToString();


                        string userDomain = elements.ContainsKey("domain")
                                                ? elements["domain"]
                                                : currentContext.CurrentScope.getBaseEntity(true).getXPath("domain").ToString();

                        CUser userExist = _oUserManager.getUser(userDomain, userName);
                        // Id is compared with the nullable surrogate key. For a new user, whose
                        // key is null, any existing match counts as a clash. For an existing user,
                        // only a match with a different id does.
                        if (userExist != null && userExist.Id != entityScopeContext.SurrogateKey)
                        {
                            LaunchUserExistException(userDomain, userName);
                        }
                    }

                    //Validate Delegates
                    IBaseEntity be = currentContext.CurrentScope.getBaseEntity(true);

                    // The delegate fields follow the same rule: the request value if present,
                    // otherwise the entity's. A missing idDelegate on the entity counts as 0,
                    // which skips the delegate check.
                    bool delegateEnabled = elements.ContainsKey("DelegateEnabled") ? Convert.ToBoolean(elements["DelegateEnabled"]) : Convert.ToBoolean(currentContext.CurrentScope.getBaseEntity(true).getXPath("DelegateEnabled"));
                    // An idDelegate from the request goes through int.Parse, so a non-numeric
                    // string throws FormatException.
                    int idDelegate = elements.ContainsKey("idDelegate") ? int.Parse(elements["idDelegate"]) : be.getXPath("idDelegate") == null ? 0 : (int)((BaseEntity)be.getXPath("idDelegate")).id;
                    if (delegateEnabled && idDelegate != 0)
                    {
                        // The entity id is cast to int as the user whose delegation is validated.
                        // fullName follows the same request-then-entity rule.
                        int idUser = (int)be.getId();
                        string name = elements.ContainsKey("fullName") ? elements["fullName"] : currentContext.CurrentScope.getBaseEntity(true).getXPath("fullName").ToString();
                        try
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service.ValidateNewUserDelegate(idUser, name, idDelegate);
                        }
                        catch (CValidationException ex)
                        {
                            // A delegation validation failure is rethrown as a BLException that
                            // carries the original message.
                            throw new BLException(BaseApplicationException.ENumberError.BondariesOfUsers, ex.Message);
                        }
                    }
                }
            }

            return requestInfo;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Validates the data.
        /// </summary>
        /// <param name="elements">The elements.</param>
        private void ValidateData(Dictionary<string, string> elements)
        {
            // Each failing field adds its resource key and a fallback English text. All failures
            // are reported together in one exception, not just the first one.
            Dictionary<string, Tuple<string, string>> messages = new Dictionary<string, Tuple<string, string>>();
            if (elements.ContainsKey("contactEmail"))
            {
                if (!_validatorFormat.IsValidEmail(elements["contactEmail"]))
                {
                    messages.Add("contactEmail", new Tuple<string, string>("CUserPropertiesFacade_InvalidContactEmail", "Contact email is invalid, write a valid email."));
                }
            }
            if (elements.ContainsKey("domain"))
            {
                if (!_validatorFormat.IsValidDomain(elements["domain"]))
                {
                    messages.Add("domain", new Tuple<string, string>("CUserPropertiesFacade_InvalidDomain", "Domain is invalid, write a valid domain."));
                }
            }

            if (elements.ContainsKey("userName"))
            {
                if (!_validatorFormat.IsValidUserName(elements["userName"]))
                {
                    messages.Add("userName", new Tuple<string, string>("CUserPropertiesFacade_InvalidUserName", "User name is invalid, write a valid user name."));
                }
            }
            // With no failures, the method returns normally and the caller goes on.
            if (messages.Count > 0)
            {
                ThrowValidateExceptions(messages);
            }
        }

        /// <summary>
        /// Throws the validate exceptions.
        /// </summary>
        /// <param name="messages">Dictionary with resource keys and messages.</param>
        private void ThrowValidateExceptions(Dictionary<string, Tuple<string, string>> messages)
        {
            string messageResult = "";
            foreach (KeyValuePair<string, Tuple<string, string>> message in messages)
            {
                // Each entry becomes one "- <localized text> " line ended by a newline, so a bad
                // email and a bad domain give two lines.
                messageResult += string.Format("- {0} {1}", ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Thread.CurrentThread.CurrentUICulture.Name, message.Value.Item1, message.Value.Item2), Environment.NewLine);
            }
            throw new BLException(BaseApplicationException.ENumberError.InvalidUserAttributeFormat, messageResult);
        }

        /// <summary>
        /// Throws the user exist.
        /// </summary>
        private static void LaunchUserExistException(string userDomain, string userName)
        {
            string errorMessage = string.Format(
                "{0}: {1}\\{2}",
                ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource(Thread.CurrentThread.CurrentUICulture.Name, "CUserPropertiesFacade_AlreadyExists"), userDomain, userName);

            throw new BLException(BaseApplicationException.ENumberError.InvalidUserAttributeFormat, errorMessage);
        }

        /// <summary>
        /// Throws when the check for the current action returns true. For SAVEUSER, that means the
        /// user-admin page is not granted Modify. For SAVEUSERPREFERENCES, it means the caller is
        /// not user 1, not in role 9999, and not editing their own record.
        /// </summary>
        private static void CheckUserPermissions(RequestInfo requestInfo)
        {
            // edit user case
            if ((requestInfo.Action == Actions.SAVEUSER && IsUserHasUserAdminPermissions(requestInfo))
                || (requestInfo.Action == Actions.SAVEUSERPREFERENCES && IsUserHasEditPermissions(requestInfo)))
            {
                throw new BaseException("You don't have permission to edit this user");
            }
        }

        /// <summary>
        /// Returns true only when all three conditions hold. For example, caller 5 editing
        /// surrogate key 5 gives false, while caller 5 on a context with no surrogate key gives
        /// true.
        /// </summary>
        private static bool IsUserHasEditPermissions(RequestInfo requestInfo)
        {
            EntityScopeContext entityContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;
            return requestInfo.Credential.UserId != UserAdmin
                && !requestInfo.Credential.IsInRole(BAAdministratorRol)
                && (entityContext == null
                    || !entityContext.SurrogateKey.HasValue
                    || requestInfo.Credential.UserId != entityContext.SurrogateKey.Value);
        }

        /// <summary>
        /// Returns true for any permission status other than Allow, so only an explicit Allow lets
        /// SAVEUSER through.
        /// </summary>
        private static bool IsUserHasUserAdminPermissions(RequestInfo requestInfo)
        {
            Guid usersAdminPageGuid = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthorizationPagesService>.Service.GetGuidPageBy(AuthorizationPages.UserAdmin);
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppAuthorizationManager>.Service
                .IsPermissionGranted(AuthorizationObjectType.Pages,
                usersAdminPageGuid,
                AuthorizationPermissionType.Modify,
                requestInfo.Credential) != AuthorizationJsonPermissionStatus.Allow;
        }
        #endregion

        /// <summary>
        /// Only string-like WFUSER attributes are cleaned. Matching ignores case and repeats until
        /// nothing matches, because a removal can form a new match: evaeval(l(x becomes eval(x,
        /// then x. Every &lt; and &gt; is removed too, so a&lt;b&gt;c becomes abc.
        /// </summary>
        private string RemoveInvalidScriptTags(string sXpath, string value)
        {
            string strResult = value;
            if (IsTextAttribute(sXpath))
            {
                Regex sX = new Regex("</script>|<script>|<SCRIPT>|</SCRIPT>|<|>|<|>|eval\\(|eval\\u0028", RegexOptions.IgnoreCase);
                while (sX.IsMatch(strResult))
                {
                    foreach (Match match in sX.Matches(strResult))
                    {
                        strResult = strResult.Replace(match.Value, "");
                    }
                }
            }
            return strResult;
        }

        /// <summary>
        /// Looks the Xpath up as an attribute name on the WFUSER entity. A name not found, or a
        /// type other than string, text, email, URL or IPv4, returns false, and the value is kept
        /// as it is.
        /// </summary>
        private bool IsTextAttribute(string sXpath)
        {
            bool isTextAttribute = false;
            var cEntity = CEntityManager.GetEntity("WFUSER");
            CAttribute cAttribute = null;
            if (cEntity.Attributes.Contains(sXpath))
            {
                cAttribute = cEntity.Attributes[sXpath];
                if (cAttribute != null)
                {
                    if (cAttribute.AttributeType.AttributeType == EAttributeType.ATTSTRING ||
                        cAttribute.AttributeType.AttributeType == EAttributeType.ATTTEXT ||
                        cAttribute.AttributeType.AttributeType == EAttributeType.ATTEMAIL ||
                        cAttribute.AttributeType.AttributeType == EAttributeType.ATTURL ||
                        cAttribute.AttributeType.AttributeType == EAttributeType.ATTIPV4)
                    {
                        isTextAttribute = true;
                    }
                }
            }
            return isTextAttribute;
        }
    }
}
