/*
 * Serves a user-administration JSON endpoint. It reads the action value from the request, parses
 * it into a UserHandlerActions value, and collects only the parameters that action uses into a
 * UserHandlerRequestInfo. DoRequest wraps that in a UserHandlerModel and builds a
 * UserHandlerFacade from the current CSite handler and the service locator. ProcessRequest then
 * makes the one facade call the action needs, and Render writes the result as JSON. The three
 * action switches in DoRequest, ProcessRequest and Render must stay in step: an action missing
 * from the first is rejected with 400, one missing from the second yields a null response, and one
 * missing from the third writes the undefined-action message. All data passes between the stages
 * through the Model property, whose ResponseInfo is filled before RenderResult reads it.
 */
using PrireNor.Authentication;
using PrireNor.Authentication.Model;
using PrireNor.BL.Archiving;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Mail;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL;
using PrireNor.UI.WFBiz;
using PrireNor.Web.Interfaces.Rest.Licenses;
using PrireNor.Web.Interfaces.Rest.Multilanguage;
using PrireNor.Web.Interfaces.Services;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using PrireNor.Web.Services.Rest.UserHandler.Model;
using PrireNor.Web.Services.Rest.UserHandler.Model.Request;
using PrireNor.Web.Services.Rest.UserHandler.Model.Response;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Serializer;
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using Prirenor.Injection;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Settings;
using Prirenor.Organization;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Services.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using PaginationInfo = PrireNor.Web.Services.Rest.Base.ValueObject.PaginationInfo;

namespace PrireNor.Web.Services.Rest.UserHandler.Controller
{
    /// <summary>
    /// Handler controller whose entry point is DoRequest. It keeps the state of the current request
    /// in Model between the parse, process and render stages.
    /// </summary>
    public class UserHandlerController : BaseHandlerController
    {
        /// <summary>
        /// Assigned by DoRequest only after parameter parsing succeeds. ProcessRequest's result is
        /// then stored in its ResponseInfo, which Render reads back.
        /// </summary>
        public UserHandlerModel Model { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserHandlerController"/> class.
        /// </summary>
        public UserHandlerController()
        {
        }

        /// <summary>
        /// Hands the HTTP context to the base controller, which owns the request-reading helpers
        /// used by the parameter methods below.
        /// </summary>
        public UserHandlerController(HttpContext context) : base(context)
        {
        }

        /// <summary>
        /// Runs the whole pipeline in a fixed order: validate the action, read its parameters,
        /// build the model, build the facade, process, then render. The method throws
        /// BaseHandlerException with 400 itself only for a missing action or for an action without
        /// a parameter case; other failures come from parsing or from the facade.
        /// </summary>
        public override void DoRequest(HttpContext context)
        {
            // IsNullOrEmpty catches both an absent action value and "action=" with nothing after
            // it. The Enum.Parse that follows is case-sensitive and also accepts numeric text. So
            // "action=999" passes the parse and is rejected later by the default case, while an
            // unknown name such as "getusers" throws ArgumentException instead of this 400.
            if (String.IsNullOrEmpty(context.Request["action"]))
            {
                throw new BaseHandlerException(400, "Unknown action");
            }

            // Validates Action
            var action = (UserHandlerActions)Enum.Parse(typeof(UserHandlerActions), context.Request["action"]);

            #region Getting Parameters

            // Getting Credentials
            CCredential credentials = null;
            // Anonymous callers leave credentials null. The add and remove profile actions later
            // check for this and pass 1 as the acting user id.
            if (oUser != null)
            {
                credentials = oUser.Credential;
            }

            // Creates Request Object
            var requestInfo = new UserHandlerRequestInfo(context, credentials, CultureInfo.CurrentUICulture, action);
            // Each case reads only the parameters its action uses, and the actions in the first
            // group need none. An enum value without a case here is rejected with 400, even when
            // ProcessRequest and Render handle it, so a new action needs a case in all three
            // switches.
            switch (action)
            {
                case UserHandlerActions.GetAllUsers:
                case UserHandlerActions.GetAllGroups:
                case UserHandlerActions.getDomains:
                case UserHandlerActions.getEventTypes:
                case UserHandlerActions.getEventSubTypes:
                case UserHandlerActions.getDefaultAssignationUserToAllProcess:
                case UserHandlerActions.getProfilesTypes:
                case UserHandlerActions.getCurrentUserSettings:
                    {
                        // Do Nothing
                        break;
                    }

                case UserHandlerActions.GetUsers:
                    {
                        // SetParameters must run before SetParametersFilters, because the filter
                        // step writes into the UserParameters object this call creates.
                        SetParameters(context, requestInfo);
                        SetParametersFilters(context, requestInfo);
                        break;
                    }

                case UserHandlerActions.DisableDelegateUser:
                    {
                        SetParametersIdUser(context, requestInfo);
                        break;
                    }

                case UserHandlerActions.GetGroupUsers:
                    {
                        SetParametersIdGroup(context, requestInfo);
                        break;
                    }

                case UserHandlerActions.getAuthLog:
                    {
                        SetAuthParameters(context, requestInfo);
                        break;
                    }

                case UserHandlerActions.setDefaultAssignationUserToProcess:
                    {
                        // This action reads both idWFClass and idUser, while the matching get
                        // action below reads only idWFClass.
                        SetParametersIdWFClass(context, requestInfo);
                        SetParametersIdUser(context, requestInfo);
                        break;
                    }

                case UserHandlerActions.getDefaultAssignationUserToProcess:
                    {
                        SetParametersIdWFClass(context, requestInfo);
                        break;
                    }
                case UserHandlerActions.getUserAuthenticationInfo:
                    {
                        SetParametersIdUser(context, requestInfo);
                        break;
                    }

                // The user id and the authentication values (password, enabled, expired, locked)
                // are read here and later passed together to UpdateAuthenticationInfo.
                case UserHandlerActions.updateUserAuthenticationInfo:
                    {
                        SetParametersIdUser(context, requestInfo);
                        SetParametersAuthenticationInfo(context, requestInfo);
                        break;
                    }

                // The same parameters as updateUserAuthenticationInfo are parsed here, though
                // ProcessRequest passes only IdUser to the facade for this action.
                case UserHandlerActions.generateDataToSendByEmail:
                    {
                        SetParametersIdUser(context, requestInfo);
                        SetParametersAuthenticationInfo(context, requestInfo);
                        break;
                    }
                // Both profile lookups need profileType to parse as an AuthorizationObjectType;
                // profileName and idProfile are read as well.
                case UserHandlerActions.searchProfiles:
                case UserHandlerActions.getUsersByProfile:
                    {
                        SetParametersProfiles(context, requestInfo);
                        break;
                    }

                // The profile fields are read first and then idUser; both are needed to link or
                // unlink the user.
                case UserHandlerActions.removeUserFromProfile:
                case UserHandlerActions.addUserToProfile:
                    {
                        SetParametersProfiles(context, requestInfo);
                        SetParametersIdUser(context, requestInfo);
                        break;
                    }
                // Login reads userName, password and domain through SetParametersUsers, which,
                // unlike most reads in this file, passes true as the flag argument.
                case UserHandlerActions.authenticateUser:
                    {
                        SetParametersUsers(context, requestInfo);
                        break;
                    }

                // Logout reads only sourceLogout.
                case UserHandlerActions.logOff:
                    {
                        SetParametersLogout(context, requestInfo);
                        break;
                    }

                // Reached by numeric action values that match no declared member, and by any enum
                // member that has no case above.
                default:
                    throw new BaseHandlerException(400, "Invalid Operation");
            }

            #endregion

            // The model is created only after parameter parsing succeeds. It is then passed to
            // GetModelFacade and ProcessRequest, and finally rendered from the base class's
            // _context.
            Model = new UserHandlerModel(requestInfo, context, action);

            // Creates Facade
            UserHandlerFacade userHandlerFacade = GetModelFacade(Model);

            // Process Request
            Model.ResponseInfo = ProcessRequest(userHandlerFacade, Model);

            // Renders Result
            RenderResult(_context, Model);
        }

        /// <summary>
        /// Dispatches on the model's action to exactly one facade call. Each result is wrapped in a
        /// new UserResponseInfo with one property set, and Render reads that same property for the
        /// same action. Request fields are read by casting RequestInfo to UserHandlerRequestInfo,
        /// which always succeeds because DoRequest builds the model with that type.
        /// </summary>
        private IResponseInfo ProcessRequest(UserHandlerFacade userHandlerFacade, UserHandlerModel model)
        {
            switch (model.Action)
            {
                case UserHandlerActions.getCurrentUserSettings:
                    {
                        var responseInfo = new UserResponseInfo();
                        // This action receives the HttpContext rather than any parsed parameter.
                        responseInfo.CurrentUserSettings = userHandlerFacade.GetCurrentUserSettings(model.RequestInfo.Context);

                        return responseInfo;
                    }

                case UserHandlerActions.DisableDelegateUser:
                    {
                        var responseInfo = new UserResponseInfo();
                        // Several unrelated operations reuse the DisableDelegateUser property for
                        // their result. Render tells them apart only by the JSON key it writes.
                        responseInfo.DisableDelegateUser =
                            userHandlerFacade.DisableDelegate(((UserHandlerRequestInfo)model.RequestInfo).IdUser);

                        return responseInfo;
                    }

                case UserHandlerActions.GetAllUsers:
                    {
                        var responseInfo = new UserResponseInfo();
                        responseInfo.LstUsers = userHandlerFacade.GetAllUsers();

                        return responseInfo;
                    }

                case UserHandlerActions.GetUsers:
                    {
                        var responseInfo = new UserResponseInfo();
                        // UserParameters carries the name, full name and domain filters plus the
                        // UserFiltersInfo lists built in SetParametersFilters.
                        responseInfo.LstUsers = userHandlerFacade.GetUsers(((UserHandlerRequestInfo)model.RequestInfo).UserParameters);

                        return responseInfo;
                    }

                case UserHandlerActions.GetGroupUsers:
                    {
                        var responseInfo = new UserResponseInfo();
                        // IdGroup comes from the idGroup value read by GetGuid.
                        responseInfo.LstUsers = userHandlerFacade.GetUsersByGroup(((UserHandlerRequestInfo)model.RequestInfo).IdGroup);

                        return responseInfo;
                    }

                case UserHandlerActions.GetAllGroups:
                    {
                        var responseInfo = new UserResponseInfo();
                        // KvGuid is shared with searchProfiles; Render writes it under "groups"
                        // here and under "profiles" there.
                        responseInfo.KvGuid = userHandlerFacade.GetAllGroups();

                        return responseInfo;
                    }

                case UserHandlerActions.getDomains:
                    {
                        var responseInfo = new UserResponseInfo();
                        responseInfo.ArrayLst = userHandlerFacade.GetDomains();

                        return responseInfo;
                    }

                case UserHandlerActions.getEventTypes:
                    {
                        var responseInfo = new UserResponseInfo();
                        // The enum type is passed with a text prefix. Both event actions store
                        // into KvVO and render under the same "eventsTypes" key.
                        responseInfo.KvVO = userHandlerFacade.GetEnumTypes(typeof(AuthenticationLogEventType), "AuthEventType_");

                        return responseInfo;
                    }

                case UserHandlerActions.getEventSubTypes:
                    {
                        var responseInfo = new UserResponseInfo();
                        responseInfo.KvVO = userHandlerFacade.GetEnumTypes(typeof(AuthenticationLogEventSubType), "AuthEventSubtype_");

                        return responseInfo;
                    }

                case UserHandlerActions.getAuthLog:
                    {
                        var responseInfo = new UserResponseInfo();

                        // Both the filter values and the page settings come from
                        // SetAuthParameters.
                        responseInfo.AuthLog = userHandlerFacade.SearchInAuthLog(((UserHandlerRequestInfo)model.RequestInfo).AuthLogParams, ((UserHandlerRequestInfo)model.RequestInfo).PagInfo);
                        
                        return responseInfo;
                    }

                case UserHandlerActions.setDefaultAssignationUserToProcess:
                    {
                        var responseInfo = new UserResponseInfo();
                        // The result goes into the shared DisableDelegateUser slot and is rendered
                        // under "assigned".
                        responseInfo.DisableDelegateUser = userHandlerFacade.SetDefaultAssignationUserToProcess(((UserHandlerRequestInfo)model.RequestInfo).IdWfClass, ((UserHandlerRequestInfo)model.RequestInfo).IdUser);

                        return responseInfo;
                    }

                case UserHandlerActions.getDefaultAssignationUserToAllProcess:
                    {
                        var responseInfo = new UserResponseInfo();
                        responseInfo.LstDefaultUsers = userHandlerFacade.GetDefaultAssignationUserToAllProcess();

                        return responseInfo;
                    }

                case UserHandlerActions.getDefaultAssignationUserToProcess:
                    {
                        var responseInfo = new UserResponseInfo();
                        // CurrentUser is serialized in Render with false as the second argument.
                        responseInfo.CurrentUser =
                            userHandlerFacade.GetDefaultAssignationUserToProcess(((UserHandlerRequestInfo)model.RequestInfo).IdWfClass);

                        return responseInfo;
                    }
                case UserHandlerActions.getUserAuthenticationInfo:
                    {
                        var responseInfo = new UserResponseInfo();
                        responseInfo.AuthInfo =
                            userHandlerFacade.GetUserAuthenticationInfo(((UserHandlerRequestInfo)model.RequestInfo).IdUser);

                        return responseInfo;
                    }

                case UserHandlerActions.updateUserAuthenticationInfo:
                    {
                        var responseInfo = new UserResponseInfo();
                        // The result is rendered under "updated".
                        responseInfo.DisableDelegateUser = userHandlerFacade.UpdateAuthenticationInfo(((UserHandlerRequestInfo)model.RequestInfo).IdUser, ((UserHandlerRequestInfo)model.RequestInfo).AuthInfo);

                        return responseInfo;
                    }

                case UserHandlerActions.generateDataToSendByEmail:
                    {
                        var responseInfo = new UserResponseInfo();
                        // Only IdUser reaches the facade here.
                        responseInfo.EMailAuthInfo =
                            userHandlerFacade.GenerateDataToSendPassword(((UserHandlerRequestInfo)model.RequestInfo).IdUser);

                        return responseInfo;
                    }

                case UserHandlerActions.getProfilesTypes:
                    {
                        var responseInfo = new UserResponseInfo();
                        // Rendered under the "profilesTypes" key.
                        responseInfo.KvVO = userHandlerFacade.GetProfileTypes();

                        return responseInfo;
                    }

                case UserHandlerActions.searchProfiles:
                    {
                        var responseInfo = new UserResponseInfo();
                        // Filters by the parsed AuthType and ProfileName, with an empty string
                        // passed as the third argument.
                        responseInfo.KvGuid = userHandlerFacade.GetProfiles(((UserHandlerRequestInfo)model.RequestInfo).AuthType,((UserHandlerRequestInfo)model.RequestInfo).ProfileName, "");

                        return responseInfo;
                    }

                case UserHandlerActions.getUsersByProfile:
                    {
                        var responseInfo = new UserResponseInfo();
                        // IdProfile is the value GetGuid read from idProfile.
                        responseInfo.LstUsers = userHandlerFacade.GetUsersByProfile(((UserHandlerRequestInfo)model.RequestInfo).AuthType,((UserHandlerRequestInfo)model.RequestInfo).IdProfile);

                        return responseInfo;
                    }

                case UserHandlerActions.removeUserFromProfile:
                    {
                        var responseInfo = new UserResponseInfo();
                        // The acting user's id comes from the request credential, and 1 is passed
                        // when there is no credential. The profile id is passed here as its
                        // ToString() text, whereas addUserToProfile passes the value itself.
                        responseInfo.DisableDelegateUser = userHandlerFacade.RemoveUserFromProfile( ((UserHandlerRequestInfo)model.RequestInfo).AuthType, ((UserHandlerRequestInfo)model.RequestInfo).Credential!= null ? ((UserHandlerRequestInfo)model.RequestInfo).Credential.UserId : 1, ((UserHandlerRequestInfo)model.RequestInfo).IdUser, ((UserHandlerRequestInfo)model.RequestInfo).IdProfile.ToString());

                        return responseInfo;
                    }

                case UserHandlerActions.addUserToProfile:
                    {
                        var responseInfo = new UserResponseInfo();
                        // Same credential check as removeUserFromProfile: 1 is passed as the
                        // acting user id when the request has no credential.
                        responseInfo.DisableDelegateUser = userHandlerFacade.AddUserToProfile(((UserHandlerRequestInfo)model.RequestInfo).AuthType, ((UserHandlerRequestInfo)model.RequestInfo).Credential != null ? ((UserHandlerRequestInfo)model.RequestInfo).Credential.UserId : 1, ((UserHandlerRequestInfo)model.RequestInfo).IdUser, ((UserHandlerRequestInfo)model.RequestInfo).IdProfile );

                        return responseInfo;
                    }
                case UserHandlerActions.authenticateUser:
                    {
                        var responseInfo = new UserResponseInfo();
                        var userParams = ((UserHandlerRequestInfo)model.RequestInfo).UserParameters;
                        // Uses the domain, user name and password read by SetParametersUsers,
                        // always with LoginOptions.AlwaysAsk, and passes the HttpContext stored on
                        // the model. The whole response object is kept, and Render writes its
                        // ToString() text directly.
                        responseInfo.AuthResponseInfo = userHandlerFacade.AuthenticateUser(userParams.Domain, userParams.UserName, userParams.Password, LoginOptions.AlwaysAsk, model.HandlerContext);

                        return responseInfo;
                    }

                case UserHandlerActions.logOff:
                    {
                        var responseInfo = new UserResponseInfo();
                        var userParams = ((UserHandlerRequestInfo)model.RequestInfo).UserParameters;
                        // Only the Logout member of the facade result is kept. UserIdentity is
                        // read from a UserParameters object that SetParametersLogout builds with
                        // SourceLogOut alone.
                        responseInfo.DisableDelegateUser = userHandlerFacade.LogOut(model.HandlerContext, userParams.SourceLogOut, userParams.UserIdentity).Logout;

                        return responseInfo;
                    }

                default:
                    {
                        // With the current cases this cannot be reached from DoRequest, whose
                        // parameter switch rejects every action missing here. A null result would
                        // make Render fall back to an empty UserResponseInfo.
                        return null;
                    }
            }
        }

        /// <summary>
        /// Builds a new facade for each request from three members of the current CSite handler
        /// plus services resolved from the global service locator. The argument order must match
        /// the facade constructor's parameter order. The cast throws InvalidCastException when the
        /// request's handler is not a CSite.
        /// </summary>
        private static UserHandlerFacade GetModelFacade(UserHandlerModel model)
        {
            // Getting handler
            CSite site = (CSite)model.RequestInfo.Context.CurrentHandler;

            // Each GlobalLazyComponentForLegacyCode<T>.Service is read every time a facade is
            // built.
            return new UserHandlerFacade(site.oBLAuthorization,
                                         site.AuthenticationService,
                                         site.oOrganizationManager,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IUserManagerFactory>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IDataLogFacade>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IUserGroupManager>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IPgpEncryptDecrypt>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataRelationalFacade>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IUserPictureService>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsFactory>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IExcelResources>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IUserPropertyManager>.Service,
                                         ServiceLocator.GlobalLazyComponentForLegacyCode<IEncryptionService>.Service);
        }

        /// <summary>
        /// Always uses JsonUserHandlerSerializer; Render holds the mapping from action to output.
        /// </summary>
        protected override void RenderResult(HttpContext context, BaseHandlerModel model)
        {
            var renderer = new JsonUserHandlerSerializer();
            Render(renderer, model, context);
        }

        /// <summary>
        /// Maps each action to the response property that ProcessRequest filled and, where a key is
        /// passed, to the JSON key that wraps it. It then removes newlines and writes the text in a
        /// single call.
        /// </summary>
        private static void Render(IJsonUserHandlerSerializer serializer, BaseHandlerModel model, HttpContext context)
        {
            // The content type is set before any output is written, including for the fallback
            // message.
            context.Response.ContentType = "application/json";
            // This text stays as the body when the action has no case below, which includes the
            // case of a null model.
            var output = "{'message':'Undefined action'}";

            var userModel = (UserHandlerModel)model;
            // A null model, or a ResponseInfo of another type, yields an empty UserResponseInfo,
            // so reading its properties below does not fail on a null response object.
            var currentInfo = userModel?.ResponseInfo as UserResponseInfo ?? new UserResponseInfo();

            // Switching on a nullable action means a null model matches no case and keeps the
            // fallback output.
            switch (userModel?.Action)
            {
                case UserHandlerActions.getDefaultAssignationUserToProcess:
                    output = serializer.Serialize(currentInfo.CurrentUser, false).ToString();
                    break;
                case UserHandlerActions.getCurrentUserSettings:
                    output = serializer.Serialize(currentInfo.CurrentUserSettings).ToString();
                    break;
                // The actions that store into DisableDelegateUser differ only by the key passed
                // with it: "disabled", "assigned", "logOff", "updated", "removed" and "added".
                case UserHandlerActions.DisableDelegateUser:
                    output = serializer.Serialize("disabled", currentInfo.DisableDelegateUser).ToString();
                    break;
                case UserHandlerActions.setDefaultAssignationUserToProcess:
                    output = serializer.Serialize("assigned", currentInfo.DisableDelegateUser).ToString();
                    break;
                case UserHandlerActions.authenticateUser:
                    // Skips the serializer and writes the ToString() text of the facade's
                    // authentication response.
                    output = currentInfo.AuthResponseInfo.ToString();
                    break;
                case UserHandlerActions.logOff:
                    output = serializer.Serialize("logOff", currentInfo.DisableDelegateUser).ToString();
                    break;
                // Four user-list actions share one serializer call on LstUsers.
                case UserHandlerActions.GetAllUsers:
                case UserHandlerActions.GetUsers:
                case UserHandlerActions.GetGroupUsers:
                case UserHandlerActions.getUsersByProfile:
                    output = serializer.Serialize(currentInfo.LstUsers).ToString();
                    break;
                case UserHandlerActions.GetAllGroups:
                    output = serializer.Serialize("groups", currentInfo.KvGuid).ToString();
                    break;
                case UserHandlerActions.searchProfiles:
                    output = serializer.Serialize("profiles", currentInfo.KvGuid).ToString();
                    break;
                // Both event lookups render under the same "eventsTypes" key.
                case UserHandlerActions.getEventTypes:
                case UserHandlerActions.getEventSubTypes:
                    output = serializer.Serialize("eventsTypes", currentInfo.KvVO).ToString();
                    break;
                case UserHandlerActions.getProfilesTypes:
                    output = serializer.Serialize("profilesTypes", currentInfo.KvVO).ToString();
                    break;
                case UserHandlerActions.getDomains:
                    output = serializer.Serialize(currentInfo.ArrayLst).ToString();
                    break;
                case UserHandlerActions.getAuthLog:
                    output = serializer.Serialize(currentInfo.AuthLog).ToString();
                    break;
                case UserHandlerActions.getDefaultAssignationUserToAllProcess:
                    output = serializer.Serialize(currentInfo.LstDefaultUsers).ToString();
                    break;
                case UserHandlerActions.getUserAuthenticationInfo:
                    output = serializer.Serialize(currentInfo.AuthInfo).ToString();
                    break;
                case UserHandlerActions.updateUserAuthenticationInfo:
                    output = serializer.Serialize("updated", currentInfo.DisableDelegateUser).ToString();
                    break;
                case UserHandlerActions.generateDataToSendByEmail:
                    output = serializer.Serialize(currentInfo.EMailAuthInfo).ToString();
                    break;
                case UserHandlerActions.removeUserFromProfile:
                    output = serializer.Serialize("removed", currentInfo.DisableDelegateUser).ToString();
                    break;
                case UserHandlerActions.addUserToProfile:
                    output = serializer.Serialize("added", currentInfo.DisableDelegateUser).ToString();
                    break;
            }
            // RemoveNewLineCharacter runs on every output, including the fallback message, before
            // the single Write.
            context.Response.Write(BaseHandlerView.RemoveNewLineCharacter(output));
        }

        #region GETTING PARAMETERS

        // Get Params - Action getUsers
        private void SetParameters(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // Validate Parameters
            var userName = GetString(context, "userName", false);
            var fullName = GetString(context, "userFullName", false);
            var domainName = GetString(context, "domain", false);

            // The last constructor argument is null. For GetUsers, SetParametersFilters then sets
            // UserFiltersInfo on this same object.
            requestInfo.UserParameters = new UserParameters(userName, fullName, domainName, null);
        }

        // Get Params - Action authenticateUser
        private void SetParametersUsers(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // All three values are read with true as the flag argument, while most other reads in
            // this region pass false.
            var userParameters = new UserParameters
            {
                UserName = GetString(context, "userName", true),
                Password = GetString(context, "password", true),
                Domain = GetString(context, "domain", true)
            };
            requestInfo.UserParameters = userParameters;
        }

        // Get Params - Action logOff
        private void SetParametersLogout(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // Only SourceLogOut is set; every other UserParameters member keeps its initial value
            // when ProcessRequest calls LogOut.
            var userParameters = new UserParameters
            {
                SourceLogOut = GetString(context, "sourceLogout", false)
            };
            requestInfo.UserParameters = userParameters;
        }

        // Get Params - Action getAuthLog
        private void SetAuthParameters(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // The parameter object is created first so the following lines can set EventSubType
            // and EventType on it.
            requestInfo.AuthLogParams = new AuthLogParameters { Domain = GetString(context, "domain", false), UserName = GetString(context, "userName", false), DtFrom = GetDateTime(context, "dtFrom", false), DtTo = GetDateTime(context, "dtTo", false) };
            var eventSubType = GetString(context, "eventSubType", false);
            // EventSubType starts at 0, and only a non-empty eventSubType replaces it. That text
            // must be a member name or a number, or Enum.Parse throws ArgumentException. For
            // example, "eventSubType=" with nothing after it keeps 0.
            requestInfo.AuthLogParams.EventSubType = 0;
            if (eventSubType.Length > 0)
            {
                requestInfo.AuthLogParams.EventSubType = (AuthenticationLogEventSubType)Enum.Parse(typeof(AuthenticationLogEventSubType), eventSubType);
            }
            var eventType = GetString(context, "eventType", false);
            // Same rule for eventType: empty text keeps 0, and any other text must parse as an
            // AuthenticationLogEventType.
            requestInfo.AuthLogParams.EventType = 0;
            if (eventType.Length > 0)
            {
                requestInfo.AuthLogParams.EventType = (AuthenticationLogEventType)Enum.Parse(typeof(AuthenticationLogEventType), eventType);
            }
            // GetInteger receives 1 for pag and 10 for pagSize as its extra argument. The third
            // PaginationInfo argument is always -1.
            var pag = GetInteger(context, "pag", false, 1);
            var pagSize = GetInteger(context, "pagSize", false, 10);
            requestInfo.PagInfo = new PaginationInfo(pag, pagSize, -1);
        }

        // Get Params - Action DisableDelegateUser
        private void SetParametersIdUser(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // IdUser is filled the same way for every action that needs a user id, from disabling
            // a delegate to profile membership.
            var idUser = GetInteger(context, "idUser", false);
            requestInfo.IdUser = idUser;
        }

        // Get Params - Action updateUserAuthenticationInfo 
        private void SetParametersAuthenticationInfo(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            var paramPassword = GetString(context, "password", false);
            // GetBool receives true as the extra argument for enabled, and false for expired and
            // locked.
            var paramEnabled = GetBool(context, "enabled", false, true);
            var paramExpired = GetBool(context, "expired", false, false);
            var paramLocked = GetBool(context, "locked", false, false);

            // The constructor takes its arguments in this order: password, enabled, expired,
            // locked.
            var authenticationInfoParameters = new AuthenticationInfoParameters(paramPassword, paramEnabled, paramExpired, paramLocked);

            requestInfo.AuthInfo = authenticationInfoParameters;
        }

        // Get Params - Action "GetGroupUsers"
        private void SetParametersIdGroup(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // The group id is read with GetGuid, matching the Guid-keyed group list returned by
            // GetAllGroups.
            var idGroup = GetGuid(context, "idGroup", false);
            requestInfo.IdGroup = idGroup;
        }

        // Get Params - Action "setDefaultAssignationUserToProcess and getDefaultAssignationUserToProcess"
        private void SetParametersIdWFClass(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // The query key is spelled "idWFClass", with WF in capitals.
            var idWfClass = GetInteger(context, "idWFClass", false);
            requestInfo.IdWfClass = idWfClass;
        }

        // Get Params - Action "SearchProfiles and GetUserByProfile"
        private void SetParametersProfiles(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // profileName receives string.Empty as its extra argument, and idProfile is read as a
            // Guid.
            requestInfo.ProfileName = GetString(context, "profileName", false, string.Empty);
            // This Enum.Parse is case-sensitive and throws ArgumentException for text that is
            // neither a member name nor a number, so profileType decides whether a profile request
            // can go on at all.
            requestInfo.AuthType = (AuthorizationObjectType)Enum.Parse(typeof(AuthorizationObjectType), GetString(context, "profileType", true));
            requestInfo.IdProfile = GetGuid(context, "idProfile", false);
        }

        // Get Params - Action GetUsers
        private void SetParametersFilters(HttpContext context, UserHandlerRequestInfo requestInfo)
        {
            // Expects requestInfo.UserParameters to exist already, which SetParameters guarantees
            // when DoRequest calls the two in order.
            var filters = GetString(context, "filters", false);
            // Without filters, all five lists are empty ArrayLists, and onlyUserInfo is left to
            // the UserFiltersInfo initializer.
            if (filters.Length == 0)
            {
                requestInfo.UserParameters.UserFiltersInfo = new UserFiltersInfo { Areas = new ArrayList(), Locations = new ArrayList(), Roles = new ArrayList(), Skills = new ArrayList(), Positions = new ArrayList() };
            }
            else
            {
                var json = new JSONObject(filters);
                // onlyUserInfo is true unless the JSON sets it; Convert.ToBoolean accepts a bool
                // value or the text "true" or "false".
                var onlyUserInfo = true;

                if (json.has("onlyUserInfo"))
                {
                    onlyUserInfo = Convert.ToBoolean(json.get("onlyUserInfo"));
                }
                // A missing key yields an empty list rather than null. For example,
                // {"roles":[4,9]} gives roles [4, 9] and four empty lists.
                var areas = GetArray("areas", json);
                var locations = GetArray("locations", json);
                var roles = GetArray("roles", json);
                var skills = GetArray("skills", json);
                var positions = GetArray("positions", json);

                requestInfo.UserParameters.UserFiltersInfo = new UserFiltersInfo(areas, locations, roles, skills, positions, onlyUserInfo);
            }
        }

        /// <summary>
        /// Returns a new ArrayList of Int32 values, which is empty when the key is missing. The
        /// value under the key must be a JSONArray, or the cast throws InvalidCastException. Each
        /// element goes through Convert.ToInt32, so "7" becomes 7 and non-numeric text throws
        /// FormatException.
        /// </summary>
        private static ArrayList GetArray(string objectName, JSONObject json)
        {
            var results = new ArrayList();
            if (json.has(objectName))
            {
                var jsonArray = (JSONArray)json.get(objectName);
                for (var i = 0; i < jsonArray.length(); i++)
                {
                    results.Add(Convert.ToInt32(jsonArray.get(i)));
                }
            }
            return results;
        }

        #endregion
    }
}
