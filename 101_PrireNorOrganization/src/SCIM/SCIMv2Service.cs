/*
 * Serves SCIM 2.0 user and role endpoints on top of the application's user store. For create and
 * update it turns SCIM user resources into flat user-sync records, for reads it turns stored users
 * back into SCIM resources, and for listing it translates SCIM filter and sort text into
 * parameterized SQL. CreateUser, the two update entry points, ModifyPatch and RemoveUser all end
 * in the create call or in the private UpdateFullUser. PATCH edits a JSON copy of the current
 * resource and replays it as a full update with required-attribute checks relaxed. RemoveUser is a
 * soft delete through IsDeleted, stored in the contactMessenger column, which user lookups and the
 * user listing use to hide rows. A static dictionary shared by all instances refuses a second
 * concurrent PATCH for the same user, and most public methods return exceptions as SCIM error
 * responses instead of throwing.
 */
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.EntityManager;
using PrireNor.Globalization;
using Prirenor.Interfaces.Licensing;
using PrireNor.Log;
using PrireNor.Organization.SCIM.Errors;
using PrireNor.Organization.SCIM.Model;
using PrireNor.Organization.SCIM.QueryFilters;
using PrireNor.Organization.SCIM.Resources;
using PrireNor.Organization.SCIM.Schema;
using PrireNor.Organization.SCIM.Schema.Filters;
using PrireNor.Organization.SCIM.Util;
using PrireNor.Organization.Traces;
using PrireNor.Organization.UserSync;
using Prirenor.BusinessEntities;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD;
using Prirenor.MD.Services.Organizations;
using Prirenor.Metadata.Entities.UserProperties;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Util.Rest.QueryFilter;
using Prirenor.oData.Core.Query.Actions.Parsers;
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using LanguageExt;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using static LanguageExt.Prelude;

namespace PrireNor.Organization.SCIM
{
    /// <summary>
    /// Apart from the lazily cached domain length and the static PATCH registry, the class holds no
    /// per-request state. The filter parser, the SQL transformer and the sync logger are created in
    /// the constructor; every other dependency is injected.
    /// </summary>
    public class SCIMv2Service : ISCIMv2Service
    {
        private readonly IUserManagerFactory _userManagerFactory;
        /// <summary>
        /// The getter calls the factory on every read, so each use of userManager in this class
        /// goes through CreateUserManager instead of reusing a stored manager.
        /// </summary>
        private IUserManager userManager
        {
            get
            {
                return _userManagerFactory.CreateUserManager();
            }
        }
        private readonly IMetadataManager _metadataManager;
        private readonly IAuthenticationService _authenticationService;
        private readonly ISCIMErrors _scimErrors;
        private readonly ISCIMUtil _scimUtil;
        private readonly IAttributesRequest _attributesRequest;
        private readonly IUserSyncLogger _userSyncLogger;
        /// <summary>
        /// GetUsers and GetRoles use these two together: _parser turns filter text into an element
        /// tree, TransformUserNameInFilter rewrites that tree, and _transformerToSQL turns the
        /// result into a ParametrizedSQL whose Query text becomes the WHERE clause.
        /// </summary>
        private readonly IFilterTransformerToSQL _transformerToSQL;
        private readonly FilterParser _parser;
        private readonly IBLApplicationSettings _applicationSettings;
        private readonly IUserPropertyManager _userPropertyManager;
        private readonly ILicensingRuntime _licensingRuntime;

        /// <summary>
        /// Zero is the "not loaded yet" marker for the DOMAIN_LENGTH property below, which fills it
        /// on first read.
        /// </summary>
        private int _DOMAIN_LENGTH = 0;
        public int DOMAIN_LENGTH
        {
            get
            {
                // Reads the column length of the domain attribute of entity WFUSER from entity
                // metadata, then serves the cached value. DomainAndUsernameIsValid and
                // VerifyAndTruncatePropertyValues both use this length as the domain limit.
                if (_DOMAIN_LENGTH == 0)
                {
                    _DOMAIN_LENGTH = CEntityManager.GetEntity("WFUSER").GetAttribLength(DOMAIN_PROPERTY);                    
                }

                return _DOMAIN_LENGTH;
            }
        }

        /// <summary>
        /// Keys are identifiers (GUID text) of users with a PATCH in progress. The value is the UTC
        /// start time, but only the key's presence is checked. The field is static, so every
        /// instance of the service sees the same entries; ModifyPatch adds and removes them.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> _PATCH_USERS = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// guidUser is used in three ways: as the result-row column that holds the user GUID, as a
        /// key in the sync JSON, and as the filter variable that SCIM id and GUID-valued userName
        /// comparisons are rewritten to.
        /// </summary>
        private const string USER_ID_PROPERTY = "guidUser";
        private const string USERNAME_PROPERTY = "userName";
        /// <summary>
        /// The same name serves as the sync JSON key, the filter variable for the domain half of a
        /// userName comparison, and the attribute whose column length DOMAIN_LENGTH reads.
        /// </summary>
        private const string DOMAIN_PROPERTY = "domain";
        private const string MANAGER_PROPERTY = "manager";

        public SCIMv2Service(IUserManagerFactory userManagerFactory,
            IMetadataManager metadataManager,
            IAuthenticationService authenticationService,
            ISCIMErrors scimErrors,
            ISCIMUtil scimUtil,
            IAttributesRequest attributesRequest,
            IBLApplicationSettings applicationSettings,
            IUserPropertyManager userPropertyManager,
            ILicensingRuntime licensingRuntime)
        {
            _userManagerFactory = userManagerFactory;
            _metadataManager = metadataManager;
            _authenticationService = authenticationService;
            _scimErrors = scimErrors;
            _scimUtil = scimUtil;
            _attributesRequest = attributesRequest;
            _transformerToSQL = new FilterTransformerToSQL();
            _parser = new FilterParser();
            _applicationSettings = applicationSettings;
            _userSyncLogger = new UserSyncLogger(PrireNorTraces.SCIMServiceTrace);
            _userPropertyManager = userPropertyManager;
            _licensingRuntime = licensingRuntime;
        }

        /// <summary>
        /// Creates a user from a SCIM resource in several stages. It validates the shape, the
        /// domain and the user name, then forces Active on and IsDeleted off. Next it maps the
        /// resource to one sync record and checks required attributes and sizes. Finally it either
        /// creates the user or, when a soft-deleted account with the same domain and name exists,
        /// revives that account through a full update. Errors come back inside the response. The
        /// success status is 201, while a revival returns the update's own status.
        /// </summary>
        public async Task<UserResourceResponse> CreateUser(UserResource userResource, HttpContext httpContext)
        {
            UserResourceResponse response = new UserResourceResponse();
            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->CreateUser->Begin->Input->\n{userResource?.ToJson(true)}");

                // ValidateRequiredAttributes on the resource itself is the first gate; a null body
                // or a failed check skips to the generic missing-parameters error at the end of
                // this block.
                if (userResource != null && userResource.ValidateRequiredAttributes())
                {
                    // Domain and user-name parts are checked before any mapping or database
                    // access, so a malformed userName stops the request here with the error chosen
                    // by DomainAndUsernameIsValid.
                    response = DomainAndUsernameIsValid(userResource.UserName);

                    if (response.HasError)
                    {
                        _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                        return response;
                    }

                    if (userResource.Schemas.Contains("urn:ietf:params:scim:schemas:core:2.0:User"))
                    {
                        // A created account is always enabled and not deleted, whatever the
                        // request body says; these two values become the enabled and
                        // contactMessenger fields of the sync record.
                        userResource.Active = true;
                        userResource.IsDeleted = false;

                        // The catalog list does two jobs: it decides which extension property keys
                        // the mapping accepts, and it lets CalculateUserProperties resolve each
                        // property.
                        IEnumerable<UserProperty> simpleUserPropertiesList = _scimUtil.GetSimpleUserPropertiesFromCatalog();

                        UserSynchronization userSyncModel = new UserSynchronization();
                        userSyncModel.Definitions = GetUserSynchronizationDefinitions();
                        string userPropertyError = null;
                        // userPropertyError comes back holding the name of an extension property
                        // that is not in the catalog, and that makes the request fail with
                        // invalidPath before any validation runs.
                        userSyncModel.Data = MappingScimAttributesToUserSynData(simpleUserPropertiesList, userResource, out userPropertyError);

                        if (!string.IsNullOrEmpty(userPropertyError))
                        {
                            response.Error = _scimErrors.InvalidPath(userPropertyError);

                            return response;
                        }

                        userSyncModel.DataCount = userSyncModel.Data.Count;

                        List<UserSyncRecord> documents = new List<UserSyncRecord>();
                        // The required definitions come from AddWFUserDefinitions (contactEmail,
                        // domain, userName, fullName) plus every catalog property marked Required.
                        IEnumerable<Definition> requiredAttributes = userSyncModel.GetRequeridedAttributesDefinitions();

                        // LanguageExt's Map is immutable. AddOrUpdate returns a new map, so each
                        // call below must assign its result back or the error is lost. Because the
                        // key is HashPkey, which is the raw userName, a later error for the same
                        // record replaces an earlier one.
                        LanguageExt.Map<string, string> requiredAttributesErrors = LanguageExt.Prelude.Map<string, string>();

                        foreach (Data userSync in userSyncModel.Data)
                        {
                            ValidateRequiredAttributesResponse content = userSync.ValidateRequiredAttributes(requiredAttributes);

                            if (content.IsValid)
                            {
                                // CalculateUserProperties fills userSync.User.
                                // VerifyAndTruncatePropertyValues may then shorten its fields in
                                // place, so the record added to documents already carries any
                                // truncated values.
                                userSync.CalculateUserProperties(simpleUserPropertiesList, _scimUtil, _userPropertyManager);

                                if (VerifyAndTruncatePropertyValues(userSync.User, out string attributeWithError, out int maxSizeError))
                                {
                                    documents.Add(userSync.User);
                                }
                                else
                                {
                                    requiredAttributesErrors = requiredAttributesErrors.AddOrUpdate(userSync.HashPkey, _scimErrors.AttributeExceedsTheMaximumSize(attributeWithError, maxSizeError).Detail);
                                }

                                // Valid records skip the missing-attribute entry below, which is
                                // only for records that failed required-attribute validation.
                                continue;
                            }

                            requiredAttributesErrors = requiredAttributesErrors.AddOrUpdate(userSync.HashPkey, content.MissingAttribute);
                        }

                        if (requiredAttributesErrors.Count > 0)
                        {
                            // Only the first collected message is reported, even if several
                            // records failed.
                            response.Error = _scimErrors.InvalidSyntax("Missing the required parameter " + requiredAttributesErrors.Values.FirstOrDefault() + ".");
                            _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                            return response;
                        }


                        // Looks up existing accounts by the domain and user name of the mapped
                        // records; any returned row means the pair is already taken.
                        var newUsersTable = userManager.GetUsersAlreadyExistsUserSyncByDomainAndUsernameAsync(documents);

                        if (newUsersTable.Rows.Count > 0)
                        {
                            bool exists = true;

                            bool existsButIsOfTypeDeleted;

                            foreach (DataRow existentuser in newUsersTable.Rows)
                            {
                                // A matching row whose contactMessenger parses to true is a
                                // soft-deleted account. Instead of a conflict, the request revives
                                // it by running a full update with the new body through
                                // UpdateFullUserAllowDeletedUsers, and that update's response is
                                // returned as is.
                                if (bool.TryParse(existentuser["contactMessenger"].ToString(), out existsButIsOfTypeDeleted) && existsButIsOfTypeDeleted)
                                {
                                    response.Error = null;
                                    response = await UpdateFullUserAllowDeletedUsers(existentuser[USER_ID_PROPERTY].ToString(), userResource, httpContext, false);
                                    exists = false;
                                    break;
                                }
                            }

                            if (!exists)
                            {
                                _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");

                                return response;
                            }

                            // No matching row was flagged deleted, so a live account holds this
                            // domain and user name and the answer is 409.
                            response.Error = _scimErrors.Error409("The user already exist.");
                            _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                            return response;
                        }

                        // Only the first document is created; MappingScimAttributesToUserSynData
                        // always produces exactly one record, so nothing is dropped.
                        UserSyncRecord newUser = await userManager.CreateUserForSyncAsync(documents.FirstOrDefault(), userSyncModel);

                        if (newUser != null)
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeholderHelper>.Service.LinkUserToStakeholder(Convert.ToInt32(newUser.IdUser));

                            // The new user is read back by GUID with no attribute list, which
                            // yields the full resource as stored instead of echoing the request.
                            UserResourceResponse userResponse = GetUserResourceByIdOrUsername(newUser.GuidUser.ToString(), null, httpContext);

                            // A not-found read still counts as created. The 201 status is set
                            // first, and then the id and metadata are filled from newUser's
                            // record.
                            if (!userResponse.HasError || userResponse.Error.HttpStatus == HttpStatusCode.NotFound)
                            {
                                response.StatusCode = HttpStatusCode.Created;
                                PopulateMetadataAndIdInUserResource(userResponse.UserResource, newUser, httpContext);
                                response.UserResource = userResponse.UserResource;

                                CUser user = userManager.getUser(newUser.GuidUser);

                                // Clears cached entries for the new account by domain, user name,
                                // numeric id and GUID, so later reads see the stored user.
                                userManager.CleanAllUserCache(user.Domain, user.UserName, user.Id.ToString(), 1, newUser.GuidUser);
                            }
                            else
                            {
                                response.Error = userResponse.Error;
                            }
                        }
                        else
                        {
                            response.Error = _scimErrors.Error500("User could not be created");
                        }


                        _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                        return response;
                    }
                    else
                    {
                        response.Error = _scimErrors.InvalidValue("The urn:ietf:params:scim:schemas:core:2.0:User is missing in schemas attribute.");
                        _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                        return response;
                    }
                }
                else
                {
                    response.Error = _scimErrors.InvalidSyntax("Missing parameters that are required for SCIM strucuture. Eg. Schemas, userName, etc.");
                    _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");
                    return response;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a 500 whose detail is the exception message; the full
                // exception, request id, path, input and partial response go to the event log.
                response.Error = _scimErrors.Error500(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->CreateUser->Error-> {GetRequestIdAndPath()} \nInput:{userResource?.ToJson(true)} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->CreateUser->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Update entry point that can also see soft-deleted users: the lookup includes them and
        /// UpdateFullUser is told to update them. CreateUser uses it to revive a deleted account.
        /// It returns 404 when nothing matches the GUID or user name.
        /// </summary>
        public async Task<UserResourceResponse> UpdateFullUserAllowDeletedUsers(string idUserOrUsername, UserResource userResource, HttpContext httpContext, bool isPatch)
        {
            _userSyncLogger.TraceInfo($"->SCIM->UpdateFullUserAllowDisabledUsers->Begin->Input->\nidUserOrUsername: {idUserOrUsername} \ncontent: \n{userResource?.ToJson(true)}");

            UserResourceResponse response = new UserResourceResponse();

            try
            {
                CUser cUser = GetCUserByIdOrUsername(idUserOrUsername, true);
                if (cUser == null)
                {
                    _userSyncLogger.TraceError($"->SCIM->UpdateFullUser->The idUserOrUsername {idUserOrUsername} not found");
                    response.Error = _scimErrors.Error404(idUserOrUsername);

                    return response;
                }

                // The isPatch flag passes through unchanged; CreateUser's revival passes false, so
                // full required-attribute validation applies.
                response = await UpdateFullUser(cUser, userResource, httpContext, true, isPatch);

            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->UpdateFullUserAllowDisabledUsers->Error-> {GetRequestIdAndPath()} \nidUserOrUsername:{idUserOrUsername} \nInput:{userResource?.ToJson(true)} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->UpdateFullUserAllowDisabledUsers->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Update entry point that treats soft-deleted users as absent: the lookup hides them, so
        /// they get 404, and UpdateFullUser also refuses rows flagged deleted. ModifyPatch and
        /// RemoveUser both go through here.
        /// </summary>
        public async Task<UserResourceResponse> UpdateFullUserNotAllowDeletedUsers(string idUserOrUsername, UserResource userResource, HttpContext httpContext, bool isPatch)
        {
            _userSyncLogger.TraceInfo($"->SCIM->UpdateFullUserNotAllowDisabledUsers->Begin->Input->\nidUserOrUsername: {idUserOrUsername} \ncontent: \n{userResource?.ToJson(true)}");

            UserResourceResponse response = new UserResourceResponse();

            try
            {
                CUser cUser = GetCUserByIdOrUsername(idUserOrUsername, false);
                if (cUser == null)
                {
                    _userSyncLogger.TraceError($"->SCIM->UpdateFullUserNotAllowDisabledUsers->The idUserOrUsername {idUserOrUsername} not found");
                    response.Error = _scimErrors.Error404(idUserOrUsername);

                    return response;
                }

                response = await UpdateFullUser(cUser, userResource, httpContext, false, isPatch);

            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->UpdateFullUserNotAllowDisabledUsers->Error-> {GetRequestIdAndPath()} \nidUserOrUsername:{idUserOrUsername} \nInput:{userResource?.ToJson(true)} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->UpdateFullUserNotAllowDisabledUsers->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Applies a SCIM PATCH as a full replacement. It loads the current resource as JSON, edits
        /// that JSON in place once for each operation, and deserializes the result into a
        /// UserResource. It then runs that resource through UpdateFullUserNotAllowDeletedUsers with
        /// isPatch set. While the edit and update run, the user's identifier sits in _PATCH_USERS,
        /// so a concurrent PATCH for the same user is answered with 429.
        /// </summary>
        public async Task<UserResourceResponse> ModifyPatch(string idUserOrUsername, PatchRequest patch, HttpContext httpContext)
        {
            UserResourceResponse response = new UserResourceResponse();
            string identifier = null;

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->ModifyPatch->Begin->Input->\nidUserOrUsername:{idUserOrUsername} \ncontent:\n{patch?.ToJson()}");

                if (patch != null)
                {
                    // Only a body whose Schemas list contains the PatchOp message URN is
                    // processed; a null Operations list is rejected next.
                    if (patch.Schemas.Contains("urn:ietf:params:scim:api:messages:2.0:PatchOp"))
                    {
                        if (patch.Operations != null)
                        {
                            // Reads the current resource with all attributes; soft-deleted or
                            // unknown users fail here and their 404 is returned.
                            var userResource = GetUserResourceByIdOrUsername(idUserOrUsername, null, httpContext);

                            if (!userResource.HasError)
                            {
                                // Setting identifier here is what lets the cleanup after the catch
                                // block release the registry entry, even when an exception occurs
                                // later.
                                identifier = userResource.UserResource.Identifier;
                                DateTime patchStart;

                                // Another PATCH for this user is still running. Because this
                                // return happens inside the try block, the cleanup below never
                                // runs, and the entry that belongs to the running request stays in
                                // place.
                                if (_PATCH_USERS.TryGetValue(identifier, out patchStart))
                                {
                                    response.Error = _scimErrors.Error429;

                                    _userSyncLogger.TraceInfo($"->SCIM->ModifyPatch->End->Response->\n{response.ToJson(true)}");
                                    return response;
                                }

                                _PATCH_USERS.TryAdd(identifier, DateTime.UtcNow);

                                // ToJson(true) serializes the whole response; the UserResource
                                // property is picked out, and its value (userResourceAsJson.First)
                                // is the object that every operation below edits in place.
                                var userResourceAsJson = userResource.ToJson(true).Children<JProperty>().Where(x => "UserResource".Equals(x.Name)).First();
                                foreach (PatchOperation opration in patch.Operations)
                                {
                                    // Operations are applied in request order. Each helper takes
                                    // response and returns it, setting Error on failure. Later
                                    // operations still run after an error, but any error left on
                                    // response stops the final update.
                                    switch (opration.Op)
                                    {
                                        case PatchOpType.Add:
                                        case PatchOpType.Replace:

                                            // With no path, the value itself must be a JSON object
                                            // whose first property names the target attribute.
                                            if (string.IsNullOrWhiteSpace(opration.Path))
                                            {
                                                response = AddOrReplaceValueInObjectAttribute(response, userResourceAsJson, opration);
                                            }
                                            else
                                            {
                                                // A '[' marks a filtered multi-valued path such as
                                                // emails[type eq "work"].value, which is turned into
                                                // a JSONPath filter expression.
                                                if (opration.Path.Contains("["))
                                                {
                                                    response = ReplaceValueInArrayAttribute(response, userResourceAsJson, opration);
                                                }
                                                else
                                                {
                                                    response = AddOrReplaceValueInSimpleAttribute(response, userResourceAsJson, opration);
                                                }
                                            }
                                            break;
                                        case PatchOpType.Remove:

                                            // Remove needs a target; an empty path yields the
                                            // noTarget error.
                                            if (string.IsNullOrWhiteSpace(opration.Path))
                                            {
                                                response.Error = _scimErrors.NoTarget;
                                            }
                                            else if (opration.Path.Contains("["))
                                            {
                                                response = RemoveValueInArrayAttribute(response, userResourceAsJson, opration);
                                            }
                                            else
                                            {
                                                response = RemoveValueInUserResourceJson(response, userResourceAsJson, opration);
                                            }
                                            break;
                                    }


                                    // After every operation, the first phone number is forced to
                                    // type mobile and primary, and the first email to type work
                                    // and primary. This matches the single-entry lists that
                                    // reading a user produces, and it makes TryGetContactCell and
                                    // TryGetContactEmail pick that first entry when the resource
                                    // is mapped back.
                                    JToken phoneNumbers = userResourceAsJson.First.SelectToken("$.phoneNumbers");
                                    if (phoneNumbers != null && phoneNumbers.HasValues)
                                    {
                                        phoneNumbers[0]["type"] = "mobile";
                                        phoneNumbers[0]["primary"] = true;
                                    }

                                    JToken emails = userResourceAsJson.First.SelectToken("$.emails");
                                    if (emails != null && emails.HasValues)
                                    {
                                        emails[0]["type"] = "work";
                                        emails[0]["primary"] = true;
                                    }
                                }

                                if (!response.HasError)
                                {
                                    // The edited JSON becomes the new full resource. isPatch true
                                    // lets UpdateFullUser accept it even when required attributes
                                    // fail validation, while size limits still apply.
                                    UserResource patchedUserResource = JsonConvert.DeserializeObject<UserResource>(userResourceAsJson.First.ToString());

                                    var result = await UpdateFullUserNotAllowDeletedUsers(userResource.UserResource.Identifier, patchedUserResource, httpContext, true);

                                    response = result;
                                }
                            }
                            else
                            {
                                response.Error = userResource.Error;
                            }


                        }
                        else
                        {
                            response.Error = _scimErrors.InvalidValue($"The Operations is missing in schemas attribute.");
                        }
                    }
                    else
                    {
                        response.Error = _scimErrors.InvalidValue("The urn:ietf:params:scim:api:messages:2.0:PatchOp is missing in schemas attribute.");
                    }
                }
                else
                {
                    response.Error = _scimErrors.InvalidSyntax("Missing parameters that are required for SCIM strucuture. Eg. Schemas, userName, etc.");
                }
            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->ModifyPatch->Error-> {GetRequestIdAndPath()} \nidUserOrUsername:{idUserOrUsername} \nInput:{patch?.ToJson()} \nResponse:{response?.ToJson(true)}");
            }

            // Releases the registry entry on every path that reaches this point after identifier
            // was set, including error responses and caught exceptions.
            if (!string.IsNullOrEmpty(identifier))
            {
                DateTime val;
                _PATCH_USERS.TryRemove(identifier, out val);
            }


            _userSyncLogger.TraceInfo($"->SCIM->ModifyPatch->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Soft-deletes a user. It reads the current resource, marks it inactive and deleted, and
        /// stores it through the same full-update path a PUT uses. The user row stays in place, and
        /// later lookups and listings hide it.
        /// </summary>
        public async Task<UserResourceResponse> RemoveUser(string idUserOrUsername, HttpContext httpContext)
        {
            UserResourceResponse response = new UserResourceResponse();

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->RemoveUser->Begin->Input->idUserOrUsername: {idUserOrUsername}");


                // An empty attributes string means the full resource, with null-valued properties
                // included, is loaded and written back unchanged apart from the two flags.
                UserResourceResponse userResponse = GetUserResourceByIdOrUsername(idUserOrUsername, "", httpContext);

                // An unknown or already deleted user returns the lookup's own 404 response.
                if (userResponse.HasError)
                {
                    _userSyncLogger.TraceInfo($"->SCIM->RemoveUser->End->Response->\n{response.ToJson(true)}");

                    return userResponse;
                }

                // Active false and IsDeleted true become enabled "false" and the contactMessenger
                // flag. isPatch true keeps missing required attributes in the stored data from
                // blocking the delete.
                userResponse.UserResource.Active = false;
                userResponse.UserResource.IsDeleted = true;

                response = await UpdateFullUserNotAllowDeletedUsers(userResponse.UserResource.Identifier, userResponse.UserResource, httpContext, true);

                if (!response.HasError)
                {
                    // Success is reported as 204 with the resource still attached; the cache for
                    // the account is then cleared so readers see the deleted state.
                    response.StatusCode = HttpStatusCode.NoContent;

                    Guid guidUser;
                    // Identifier is the user's GUID as written by MappingUserResourceFromCUser, so
                    // the parse here yields that user's GUID.
                    Guid.TryParse(userResponse.UserResource.Identifier, out guidUser);
                    CUser user = userManager.getUser(guidUser);

                    userManager.CleanAllUserCache(user.Domain, user.UserName, user.Id.ToString(), 1, user.UserGuid);
                }
            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->RemoveUser->Error-> {GetRequestIdAndPath()} \nidUserOrUsername:{idUserOrUsername} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->RemoveUser->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Lists users for a SCIM query. It normalizes paging, maps SCIM sort and attribute names
        /// to column names, and turns the filter into parameterized SQL that always excludes
        /// soft-deleted users. It then maps each returned row to a resource restricted to the
        /// requested attributes. Any failure, including an unparsable filter, is reported as
        /// invalidFilter.
        /// </summary>
        public ListUserResourceResponse GetUsers(string filter, string attributes, int startIndex, int? count, string sortBy, string sortOrder, HttpContext httpContext)
        {
            ListUserResourceResponse response = new ListUserResourceResponse();

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->GetUsers->Begin->Input->" +
                    $"\nfilter: {filter}, attributes: {attributes}, startIndex: {startIndex}, count: {count}, sortBy: {sortBy}, sortOrder: {sortOrder}");

                // SCIM indexes start at 1, so zero or negative values become 1.
                startIndex = startIndex > 0 ? startIndex : 1;

                var SCIMFilterMaxReturnedResources = GetSCIMFilterMaxReturnedResources();

                // Worked example with the max-results setting unset, so the maximum is 500. No
                // count gives 100 and 50 stays 50. A count of -3 becomes 0, and 600 is rejected
                // below with TooMany(500). With the setting at 40, the default count is 40.
                count = count.HasValue ? count.Value : (SCIMFilterMaxReturnedResources > 100 ? 100 : SCIMFilterMaxReturnedResources);
                count = count.Value < 0 ? 0 : (int)count;

                // Sort names are mapped to columns; only "descending" (any case) yields DESC, and
                // everything else, including null, yields ASC.
                sortBy = MappingScimSortByToPrirenorSortBy(sortBy);
                sortOrder = MappingScimSortOrderToPrirenorSortOrder(sortOrder);

                if (count > SCIMFilterMaxReturnedResources)
                {
                    response.Resources = null;
                    response.Schemas = null;
                    response.Error = _scimErrors.TooMany(SCIMFilterMaxReturnedResources);

                    return response;
                }

                // The base clause hides rows whose contactMessenger is 'true', which is how
                // soft-deleted users are stored; without a filter it is used as is.
                string whereFilter = @" WHERE (contactMessenger <> 'true' OR contactMessenger is NULL) ";

                ParametrizedSQL filterParameterizedSQL = new ParametrizedSQL()
                {
                    Query = new StringBuilder(whereFilter)
                };

                if (!string.IsNullOrEmpty(filter))
                {
                    // Double quotes become single quotes so SCIM string literals reach the parser
                    // as single-quoted values; attribute names are then mapped to column names.
                    filter = filter.Replace("\"", "'");
                    filter = MappingScimAttributesToPrirenorAttributes(filter);

                    //Looking for text inside of '' and encode anything between them
                    filter = Regex.Replace(filter, @"'((?:[^']|'+(?=\w))*)'(?!\w)", match =>
                    {
                        // Worked example: in userName eq 'o'brien' the pattern keeps a quote
                        // inside the literal when a word character follows it. The whole 'o'brien'
                        // matches, and the inner quote becomes %27, giving 'o%27brien', which the
                        // parser reads as a single value.
                        string temporary = match.ToString();
                        string internalstr = temporary.Substring(1, temporary.Length - 2);
                        internalstr = internalstr.Replace("'", "%27");
                        return "'" + internalstr + "'";
                    });

                    // The parsed tree has its userName comparisons rewritten into guidUser or
                    // userName-plus-domain comparisons before the SQL transform produces the
                    // clause text.
                    Element<Filter> scimFilter = _parser.Parse(filter);
                    scimFilter = TransformUserNameInFilter(scimFilter);
                    filterParameterizedSQL = _transformerToSQL.TransformWithParameters(scimFilter, false);
                    whereFilter = filterParameterizedSQL.Query.ToString();

                    // %27 is restored as a doubled single quote, the SQL form of a quote inside a
                    // literal, so 'o%27brien' ends as 'o''brien'.
                    whereFilter = whereFilter.Replace("%27", "''");
                    // The user's clause is ANDed after the deleted-user exclusion; the
                    // transformer's ParametrizedSQL object is kept and only its Query text is
                    // replaced.
                    whereFilter = string.IsNullOrEmpty(whereFilter) ? "" : " WHERE (contactMessenger <> 'true' OR contactMessenger is NULL) AND " + whereFilter + " ";
                    filterParameterizedSQL.Query = new StringBuilder(whereFilter);
                }

                int totalResult;

                // totalResult is filled with the full match count across all pages, while
                // resultsList holds only the requested page.
                var resultsList = userManager.GetUsersForScim(filterParameterizedSQL, startIndex, (int)count, sortBy, sortOrder, out totalResult);

                // includeNullValues is true only when no attributes parameter was given, so a full
                // listing shows unset extension properties as nulls.
                var requestedAttributes = ParseRequestedAttributes(attributes);

                // The property catalog is read once and shared by every row instead of being
                // fetched for each user.
                IEnumerable<UserProperty> simpleUserPropertiesList = _scimUtil.GetSimpleUserPropertiesFromCatalog();

                response.Resources = new List<UserResource>();

                foreach (CUser user in resultsList)
                {
                    var userResource = MappingUserResourceFromCUser(httpContext, user, requestedAttributes, simpleUserPropertiesList, string.IsNullOrEmpty(attributes));

                    response.Resources.Add(userResource);
                }

                response.Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:ListResponse" };
                response.StatusCode = HttpStatusCode.OK;
                response.TotalResults = totalResult;


                // ItemsPerPage and StartIndex are only set when something matched; an empty result
                // carries just TotalResults 0.
                if (totalResult > 0)
                {
                    response.ItemsPerPage = response.Resources.Count;
                    response.StartIndex = startIndex;
                }
            }
            catch (Exception ex)
            {
                response.Resources = null;
                response.Schemas = null;
                response.Error = _scimErrors.InvalidFilter(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->GetUsers->Error-> {GetRequestIdAndPath()} \nfilter: {filter}, attributes: {attributes}, startIndex: {startIndex}, count: {count}, sortBy: {sortBy}, sortOrder: {sortOrder} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->GetUsers->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Returns one user as a SCIM resource, looked up by GUID when the text parses as one and
        /// by user name otherwise. Unknown and soft-deleted users both give 404; an exception gives
        /// a 500 with a fixed message, and the details go to the event log.
        /// </summary>
        public UserResourceResponse GetUserResourceByIdOrUsername(string idUserOrUsername, string attributes, HttpContext httpContext)
        {
            UserResourceResponse response = new UserResourceResponse();

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->GetUserResourceByIdOrUsername->Begin->Input->\nidUserOrUsername: {idUserOrUsername}, attributes: {attributes}");

                CUser user = GetCUserByIdOrUsername(idUserOrUsername, false);

                // The case-insensitive check on ContactMessenger hides soft-deleted users at this
                // point as well.
                if (user != null && !"true".Equals(user.ContactMessenger, StringComparison.InvariantCultureIgnoreCase))
                {
                    var requestedAttributes = ParseRequestedAttributes(attributes);
                    var userResource = MappingUserResourceFromCUser(httpContext, user, requestedAttributes, string.IsNullOrEmpty(attributes));
                    response.UserResource = userResource;
                    response.StatusCode = HttpStatusCode.OK;
                }
                else
                {
                    response.Error = _scimErrors.Error404(idUserOrUsername);
                }
            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500($"Error getting resource");
                WriteExceptionInEventLog(ex, $"SCIM->GetUserResourceByIdOrUsername->Error-> {GetRequestIdAndPath()} \nidUserOrUsername: {idUserOrUsername}, attributes: {attributes} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->GetUserResourceByIdOrUsername->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Builds the SCIM Schemas document from a template resource. The location placeholder is
        /// filled in, and a second placeholder receives one attribute descriptor per catalog user
        /// property. With an id, it returns only the matching entry of the template's Resources
        /// array, or 404.
        /// </summary>
        public ResourceSchemaRepresentationResponse GetResourceSchemaRepresentation(string id, HttpContext httpContext)
        {
            ResourceSchemaRepresentationResponse response = new ResourceSchemaRepresentationResponse();

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->GetResourceSchemaRepresentation->Begin->Input->\nidResource: {id}");

                string content = SCIMResources.ResourceSchemasRepresentation.ToString();
                content = content.Replace("[%location%]", _authenticationService.GetApplicationUrl(httpContext));

                IEnumerable<UserProperty> simpleUserPropertiesList = _scimUtil.GetSimpleUserPropertiesFromCatalog();

                // Each catalog property with a resolvable CUserProperty and related attribute
                // gives one single-valued, readWrite descriptor. Its name is the attribute's
                // Source and its type comes from the data type, with VarChar when none is set. The
                // description is DisplayName, or CatalogName when that is empty; other properties
                // are skipped.
                if (simpleUserPropertiesList.ToList().Count > 0)
                {
                    JArray arrayResult = new JArray();

                    foreach (UserProperty userProperty in simpleUserPropertiesList)
                    {
                        CUserProperty defaultUserProperty = _userPropertyManager.GetUserProperty(userProperty.Id);

                        if (defaultUserProperty == null) continue;

                        CAttribute attribute = defaultUserProperty.RelatedAttribute;

                        if (attribute == null) continue;

                        JObject obj = new JObject(
                            new JProperty("name", attribute.Source),
                            new JProperty("type", _scimUtil.ParsePrirenorDataTypeToSCIMDataType(attribute?.AttributeType.DataType ?? EDataType.VarChar)),
                            new JProperty("multiValued", false),
                            new JProperty("description", !string.IsNullOrEmpty(userProperty.DisplayName) ? userProperty.DisplayName : userProperty.CatalogName),
                            new JProperty("required", userProperty.Required),
                            new JProperty("caseExact", false),
                            new JProperty("mutability", "readWrite"),
                            new JProperty("returned", "default"),
                            new JProperty("uniqueness", "none")
                        );

                        arrayResult.Add(obj);
                    }

                    // The descriptor array replaces the second placeholder as JSON text; when the
                    // catalog is empty the placeholder is left untouched in the template.
                    content = content.Replace("[%bizagi_attributes%]", arrayResult.ToString());

                }


                if (string.IsNullOrWhiteSpace(id))
                {
                    response.Schema = content;
                    response.StatusCode = HttpStatusCode.OK;
                }
                else
                {
                    // The id lookup compares each Resources entry's id case-insensitively and
                    // returns the first match serialized on its own.
                    dynamic tmp = JsonConvert.DeserializeObject(content);
                    bool found = false;
                    foreach (dynamic o in tmp.Resources)
                    {
                        if (id.Equals(((JObject)o)["id"].Value<string>(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            response.Schema = ((JObject)o).ToString();
                            response.StatusCode = HttpStatusCode.OK;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        response.Error = _scimErrors.Error404(id);
                }
            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
            }

            _userSyncLogger.TraceInfo($"->SCIM->GetResourceSchemaRepresentation->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Returns the ServiceProviderConfig template with the application URL and the effective
        /// filter limit filled in; with the setting unset the limit written is 500.
        /// </summary>
        public string GetServiceProviderConfig(HttpContext httpContext)
        {
            _userSyncLogger.TraceInfo($"->SCIM->GetServiceProviderConfig->Begin->Input->None");

            string content = SCIMResources.ServiceProviderConfig.ToString();
            content = content.Replace("[%location%]", _authenticationService.GetApplicationUrl(httpContext));

            content = content.Replace("[%filter.maxResults%]", GetSCIMFilterMaxReturnedResources().ToString());

            _userSyncLogger.TraceInfo($"->SCIM->GetServiceProviderConfig->End->Response->\n{content}");

            return content;
        }

        /// <summary>
        /// Returns the ResourceTypes template, or the single entry whose id matches
        /// case-insensitively. An unknown id yields an empty ListResponse with totalResults 0
        /// instead of an error.
        /// </summary>
        public string GetResourceTypesRepresentation(string id, HttpContext httpContext)
        {
            _userSyncLogger.TraceInfo($"->SCIM->GetResourceTypesRepresentation->Begin->Input->\nidResource: {id}");

            string content = SCIMResources.ResourceTypeRepresentation.ToString();
            content = content.Replace("[%location%]", _authenticationService.GetApplicationUrl(httpContext));


            if (string.IsNullOrWhiteSpace(id))
            {
                _userSyncLogger.TraceInfo($"->SCIM->GetResourceTypesRepresentation->End->Response->\n{content}");
                return content;
            }

            dynamic tmp = JsonConvert.DeserializeObject(content);
            foreach (dynamic o in tmp.Resources)
            {
                if (id.Equals(((JObject)o)["id"].Value<string>(), StringComparison.InvariantCultureIgnoreCase))
                {
                    _userSyncLogger.TraceInfo($"->SCIM->GetResourceTypesRepresentation->End->Response->\n{((JObject)o).ToString()}");
                    return ((JObject)o).ToString();
                }
            }


            var emptyJson = "{\r\n\t                    \"schemas\" : [\"urn:ietf:params:scim:api:messages:2.0:ListResponse\"],\r\n\t                    \"totalResults\" : 0,\r\n\t                    \"Resources\" : [\r\n\t                    ]\r\n                    }";

            _userSyncLogger.TraceInfo($"->SCIM->GetResourceTypesRepresentation->End->Response->\n{emptyJson}");
            return emptyJson;
        }

        /// <summary>
        /// Lists roles the way GetUsers lists users, with the same paging rules and TooMany limit.
        /// Filter and sort names are mapped to role columns, there is no deleted-row clause, and
        /// each role becomes a value and display pair.
        /// </summary>
        public ListRoleResourceResponde GetRoles(string filter, int startIndex, int? count, string sortBy, string sortOrder, HttpContext httpContext)
        {
            ListRoleResourceResponde response = new ListRoleResourceResponde();

            try
            {
                _userSyncLogger.TraceInfo($"->SCIM->GetRoles->Begin->Input->" +
                    $"\nfilter: {filter}, startIndex: {startIndex}, count: {count}, sortBy: {sortBy}, sortOrder: {sortOrder}");

                startIndex = startIndex > 0 ? startIndex : 1;

                var SCIMFilterMaxReturnedResources = GetSCIMFilterMaxReturnedResources();

                count = count.HasValue ? count.Value : (SCIMFilterMaxReturnedResources > 100 ? 100 : SCIMFilterMaxReturnedResources);
                // Here a negative count becomes 10, whereas GetUsers turns it into 0; for example,
                // count -5 asks for 10 roles.
                count = count.Value < 0 ? 10 : (int)count;


                sortBy = MappingScimSortByToPrirenorRoleSortBy(sortBy);
                sortOrder = MappingScimSortOrderToPrirenorSortOrder(sortOrder);

                if (count > SCIMFilterMaxReturnedResources)
                {
                    response.Resources = null;
                    response.Schemas = null;
                    response.Error = _scimErrors.TooMany(SCIMFilterMaxReturnedResources);

                    return response;
                }

                // The query starts empty, so with no filter the role query runs without a WHERE
                // clause.
                ParametrizedSQL filterParameterizedSQL = new ParametrizedSQL()
                {
                    Query = new StringBuilder()
                };

                if (!string.IsNullOrEmpty(filter))                
                {
                    string whereFilter = @" WHERE ";
                    filter = filter.Replace("\"", "'");
                    // display and value are rewritten to the role columns. The quote-encoding step
                    // GetUsers applies is not run here, although %27 is still turned into a
                    // doubled quote below.
                    filter = MappingScimAttributesToPrirenorRoleAttributes(filter);

                    Element<Filter> scimFilter = _parser.Parse(filter);
                    // TransformUserNameInFilter only changes the tree when a userName node is
                    // present, so most role filters pass through unchanged.
                    scimFilter = TransformUserNameInFilter(scimFilter);
                    filterParameterizedSQL = _transformerToSQL.TransformWithParameters(scimFilter, false);
                    whereFilter = filterParameterizedSQL.Query.ToString();

                    whereFilter = whereFilter.Replace("%27", "''");
                    whereFilter = string.IsNullOrEmpty(whereFilter) ? "" : " WHERE " + whereFilter + " ";
                    filterParameterizedSQL.Query = new StringBuilder(whereFilter);
                }

                int totalResult;
                var resultsList = userManager.GetRolesForScim(filterParameterizedSQL, startIndex, (int)count, sortBy, sortOrder, out totalResult);

                response.Resources = new List<Role>();

                foreach (CRole role in resultsList)
                {
                    var roleResource = new Role();

                    // The role GUID is the SCIM value, which is the same form CreateListRoles
                    // writes and TryGetRoles matches, so values listed here can be sent back in a
                    // user's roles.
                    roleResource.Value = role.GuidRole.ToString();
                    roleResource.Display = role.DisplayName;

                    response.Resources.Add(roleResource);
                }

                response.Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:ListResponse" };
                response.StatusCode = HttpStatusCode.OK;
                response.TotalResults = totalResult;


                if (totalResult > 0)
                {
                    response.ItemsPerPage = response.Resources.Count;
                    response.StartIndex = startIndex;
                }
            }
            catch (Exception ex)
            {
                response.Resources = null;
                response.Schemas = null;
                response.Error = _scimErrors.InvalidFilter(ex.Message);
                WriteExceptionInEventLog(ex, $"SCIM->GetRoles->Error-> {GetRequestIdAndPath()} \nfilter: {filter}, startIndex: {startIndex}, count: {count}, sortBy: {sortBy}, sortOrder: {sortOrder} \nResponse:{response?.ToJson(true)}");
            }

            _userSyncLogger.TraceInfo($"->SCIM->GetRoles->End->Response->\n{response.ToJson(true)}");

            return response;
        }

        /// <summary>
        /// Performs a full update of the stored user cuser from a SCIM resource. It maps the
        /// resource to one sync record and rejects a new domain or name already held by another
        /// account. It validates required attributes (skipped when isPatch) and sizes, and refuses
        /// rows flagged deleted unless allowDeletedUsers. After a successful bulk update it clears
        /// the cache, re-reads the user and returns the full resource with metadata taken from the
        /// updated row.
        /// </summary>
        private async Task<UserResourceResponse> UpdateFullUser(CUser cuser, UserResource userResource, HttpContext httpContext, bool allowDeletedUsers, bool isPatch)
        {
            _userSyncLogger.TraceInfo($"->SCIM->UpdateFullUser->Begin->Input->\ncontent: \n{userResource?.ToJson(true)}");

            UserResourceResponse response = new UserResourceResponse();

            try
            {
                string idUser = cuser.UserGuid.ToString();
                // The stored user's numeric id and GUID override whatever the body carries, so the
                // update always targets cuser.
                userResource.IdUser = cuser.Id;

                if (userResource != null && userResource.ValidateRequiredAttributes())
                {
                    if (userResource.Schemas.Contains("urn:ietf:params:scim:schemas:core:2.0:User"))
                    {
                        userResource.Identifier = idUser;

                        IEnumerable<UserProperty> simpleUserPropertiesList = _scimUtil.GetSimpleUserPropertiesFromCatalog();

                        UserSynchronization userSyncModel = new UserSynchronization();
                        userSyncModel.Definitions = GetUserSynchronizationDefinitions();

                        string userPropertyError = null;
                        userSyncModel.Data = MappingScimAttributesToUserSynData(simpleUserPropertiesList, userResource, out userPropertyError);

                        if (!string.IsNullOrEmpty(userPropertyError))
                        {
                            response.Error = _scimErrors.InvalidPath(userPropertyError);
                            return response;
                        }

                        userSyncModel.DataCount = userSyncModel.Data.Count;

                        List<UserSyncRecord> documents = new List<UserSyncRecord>();
                        IEnumerable<Definition> requiredAttributes = userSyncModel.GetRequeridedAttributesDefinitions();

                        LanguageExt.Map<string, string> requiredAttributesErrors = LanguageExt.Prelude.Map<string, string>();

                        foreach (Data userSync in userSyncModel.Data)
                        {
                            // When the body changes the domain or user name, any existing account
                            // with the new pair makes the update fail with 409.
                            if (UserAlreadyExist(cuser, userSync.User, response))
                            {
                                response.Error = _scimErrors.Error409("The user already exist. " + userSync.User.Domain + "\\" + userSync.User.UserName);
                                return response;
                            }


                            ValidateRequiredAttributesResponse content = userSync.ValidateRequiredAttributes(requiredAttributes);

                            // For PATCH, a failed required-attribute check does not reject the
                            // record, since the patched resource may lack values that were never
                            // stored; the size check still runs.
                            if (content.IsValid || isPatch)
                            {
                                userSync.CalculateUserProperties(simpleUserPropertiesList, _scimUtil, _userPropertyManager);

                                if (VerifyAndTruncatePropertyValues(userSync.User, out string attributeWithError, out int maxSizeError))
                                {
                                    documents.Add(userSync.User);
                                }
                                else
                                {
                                    requiredAttributesErrors = requiredAttributesErrors.AddOrUpdate(userSync.HashPkey, _scimErrors.AttributeExceedsTheMaximumSize(attributeWithError, maxSizeError).Detail);
                                }
                            }
                            else
                            {
                                requiredAttributesErrors = requiredAttributesErrors.AddOrUpdate(userSync.HashPkey, content.MissingAttribute);
                            }
                        }

                        if (requiredAttributesErrors.Count > 0)
                        {
                            response.Error = _scimErrors.InvalidSyntax("Missing the required parameter " + requiredAttributesErrors.Values.FirstOrDefault() + ".");
                            return response;
                        }


                        //Verify if the user was deleted with patch, in this case cannot allow to update the user
                        bool userIsDeleted = false;
                        // The first row whose contactMessenger parses as a boolean decides
                        // userIsDeleted and ends the loop; bool.TryParse sets false when it fails,
                        // so rows without a parsable value leave the flag false.
                        foreach (DataRow existentuser in userManager.GetUsersAlreadyExistsUserSyncByGuidUserAsync(documents).Rows)
                        {
                            if (bool.TryParse(existentuser["contactMessenger"].ToString(), out userIsDeleted))
                            {
                                break;
                            }
                        }

                        // A deleted row is only updated when allowDeletedUsers is set, as in
                        // CreateUser's revival; otherwise the user is reported as not found.
                        if (!userIsDeleted || allowDeletedUsers)
                        {
                            var usersUpdatedTable = await userManager.UpdateUserSyncByGuidUserMassivelyAsync(documents, userSyncModel);

                            if (usersUpdatedTable.HasError)
                            {
                                string errorMessage = "";
                                // Error descriptions are concatenated with no separator into a
                                // single 400 message.
                                usersUpdatedTable.Errors.ForEach(x => { errorMessage += x.ErrorDescription; });

                                response.Error = _scimErrors.Error400(errorMessage);
                                return response;
                            }

                            // No updated rows means no stored row matched the GUID, which is
                            // reported as 404.
                            if (usersUpdatedTable.UpdatedUsers.Rows.Count == 0)
                            {
                                _userSyncLogger.TraceError($"->SCIM->UpdateFullUser->The updated users is zero");
                                response.Error = _scimErrors.Error404(idUser);
                                return response;
                            }

                            // The cache is cleared under the stored domain and user name from
                            // before the update, so entries keyed by the old identity go away
                            // before the re-read.
                            userManager.CleanAllUserCache(cuser.Domain, cuser.UserName, cuser.Id.ToString(), 1, cuser.UserGuid);

                            CUser updatedUser = userManager.getUser(cuser.UserGuid);

                            if (updatedUser != null)
                            {
                                // A null attribute list gives an empty array, so the returned
                                // resource is complete. Its metadata is then overwritten from the
                                // first updated row's guidUser, baCreatedTime and baLastUpdated
                                // columns.
                                var fieldsRequested = ParseRequestedAttributes(null);
                                var userResourceToReturn = MappingUserResourceFromCUser(httpContext, updatedUser, fieldsRequested, true);

                                response.UserResource = userResourceToReturn;
                                response.StatusCode = HttpStatusCode.OK;
                                PopulateMetadataAndIdInUserResource(userResourceToReturn, usersUpdatedTable.UpdatedUsers.Rows[0], httpContext);
                                return response;
                            }
                            else
                            {
                                response.Error = _scimErrors.Error404(idUser);
                                return response;
                            }
                        }
                        else
                        {
                            response.Error = _scimErrors.Error404(idUser);
                            return response;
                        }
                    }
                    else
                    {
                        response.Error = _scimErrors.InvalidValue("The urn:ietf:params:scim:schemas:core:2.0:User is missing in schemas attribute.");
                        return response;
                    }
                }
                else
                {
                    response.Error = _scimErrors.InvalidSyntax("Missing parameters that are required for SCIM strucuture. Eg. Schemas, userName, etc.");
                    return response;
                }
            }
            catch (Exception ex)
            {
                response.Error = _scimErrors.Error500(ex.Message);
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog($"SCIM->UpdateFullUser->Error-> {GetRequestIdAndPath()} \nInput:{userResource?.ToJson(true)} \nResponse:{response?.ToJson(true)}");
            }

            return response;
        }

        /// <summary>
        /// Returns true only when the new user name or domain differs from the stored one and some
        /// existing account already holds the new pair. The comparison uses string.Equals, so it is
        /// ordinal and case-sensitive.
        /// </summary>
        private bool UserAlreadyExist(CUser userOld, UserSyncRecord user, UserResourceResponse response)
        {
            if (!user.UserName.Equals(userOld.UserName) || (!user.Domain.Equals(userOld.Domain)))
            {
                List<UserSyncRecord> list = new List<UserSyncRecord>();
                list.Add(user);
                return userManager.GetUsersAlreadyExistsUserSyncByDomainAndUsernameAsync(list).Rows.Count > 0;
            }

            return false;
        }

        #region Conversion Prirenor and SCIM

        /// <summary>
        /// Handles add or replace on a filtered path. The filter between the brackets is parsed,
        /// turned into a JSONPath filter, and every token it selects is replaced. Example:
        /// emails[type eq "work"].value with the comparison value work becomes
        /// $.emails[?(@.type=='work')].value, and the selected value is replaced by the operation's
        /// value.
        /// </summary>
        private UserResourceResponse ReplaceValueInArrayAttribute(UserResourceResponse response, JProperty userResourceAsJson, PatchOperation operation)
        {
            try
            {
                IReadOnlyCollection<IScimFilter> filters = ParseScimFilters(response, operation);

                if (response.HasError)
                {
                    return response;
                }

                // attributeName keeps the '[' (for example "emails["), because the JSONPath
                // builders append the "?(...)" part right after it; ende is everything after ']',
                // such as ".value".
                int indexPathIni = operation.Path.IndexOf("[") + 1;
                string attributeName = operation.Path.Substring(0, indexPathIni);
                string ende = operation.Path.Substring(operation.Path.IndexOf("]") + 1).Trim();

                foreach (var filter in filters)
                {
                    // Newtonsoft's SelectToken throws when a path selects more than one token. In
                    // that case the catch below reports invalidFilter, so each filter must select
                    // at most one entry.
                    string filterPath = ParseScimFilterToJsonPathExpressionForAddOrUpdate(attributeName, ende, filter);

                    JToken targetAttribute = userResourceAsJson.First.SelectToken(filterPath);

                    if (targetAttribute != null)
                    {
                        ReplaceValueInUserResourceJson(operation.Value != null ? operation.Value.ToString() : "", targetAttribute);
                    }
                }
            }
            catch (Exception e)
            {
                response.Error = _scimErrors.InvalidFilter(e.Message);
            }


            return response;
        }

        /// <summary>
        /// Handles remove on a filtered path: each parsed filter selects one token in the resource
        /// JSON, which is then deleted.
        /// </summary>
        private UserResourceResponse RemoveValueInArrayAttribute(UserResourceResponse response, JProperty userResourceAsJson, PatchOperation operation)
        {
            try
            {
                IReadOnlyCollection<IScimFilter> filters = ParseScimFilters(response, operation);

                if (response.HasError)
                {
                    return response;
                }

                int indexPathIni = operation.Path.IndexOf("[") + 1;
                string attributeName = operation.Path.Substring(0, indexPathIni);
                string ende = operation.Path.Substring(operation.Path.IndexOf("]") + 1).Trim();

                foreach (var filter in filters)
                {
                    string filterPath = ParseScimFilterToJsonPathExpressionForRemove(attributeName, ende, filter);

                    JToken targetAttribute = userResourceAsJson.First.SelectToken(filterPath);

                    if (targetAttribute != null)
                    {
                        // A leaf such as a string value has no children, so the property holding
                        // it is removed. An array entry with children, such as an email object, is
                        // removed from its array itself.
                        if (targetAttribute.Children().Count() == 0)
                        {
                            targetAttribute.Parent.Remove();
                        }
                        else
                        {
                            targetAttribute.Remove();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                response.Error = _scimErrors.InvalidFilter(e.Message);
            }

            return response;
        }

        /// <summary>
        /// Builds a JSONPath filter rooted at the resource. Example: "emails[", a filter on type
        /// with the comparison value work, and the tail ".value" give
        /// $.emails[?(@.type=='work')].value.
        /// </summary>
        private string ParseScimFilterToJsonPathExpressionForAddOrUpdate(string attributeName, string tail, IScimFilter filter)
        {
            string internalJsonQueryExpression = GetInternalJsonQueryExpression(attributeName, filter, "");

            return $"$.{attributeName}?({internalJsonQueryExpression})]{tail}";
        }

        /// <summary>
        /// Uses recursive descent ($..) instead of a direct child path. For emails and phoneNumbers
        /// a ".value" tail is dropped, so removing emails[type eq "work"].value removes the whole
        /// email entry and not only its value.
        /// </summary>
        private string ParseScimFilterToJsonPathExpressionForRemove(string attributeName, string tail, IScimFilter filter)
        {
            string internalJsonQueryExpression = GetInternalJsonQueryExpression(attributeName, filter, "");

            if ("phoneNumbers[".Equals(attributeName, StringComparison.InvariantCultureIgnoreCase) || "emails[".Equals(attributeName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (".value".Equals(tail, StringComparison.InvariantCultureIgnoreCase))
                {
                    tail = "";
                }
            }


            return $"$..{attributeName}?({internalJsonQueryExpression})]{tail}";
        }

        /// <summary>
        /// Builds the body of the JSONPath filter by walking the chain of AdditionalFilter links,
        /// appending each comparison and joining them with || or &amp;&amp; by LogicalOperator.
        /// Example: type eq work and primary eq true gives @.type=='work' &amp;&amp;
        /// @.primary==true.
        /// </summary>
        private string GetInternalJsonQueryExpression(string attributeName, IScimFilter filter, string jsonQueryExpression)
        {
            string comparisonValue = filter.ComparisonValue;

            bool needQuote = NeedQuotes(attributeName, filter.AttributePath, comparisonValue);

            string valor = comparisonValue;

            if (needQuote)
            {
                valor = "'" + valor + "'";
            }

            jsonQueryExpression += "@." + filter.AttributePath + GetComparator(filter.FilterOperator) + valor;

            if (filter.HasNextFilter)
            {
                switch (filter.LogicalOperator)
                {
                    case LogicalOperator.or:
                        jsonQueryExpression += " || ";
                        break;
                    case LogicalOperator.and:
                        jsonQueryExpression += " && ";
                        break;
                    case LogicalOperator.none:
                        break;
                }

                jsonQueryExpression = GetInternalJsonQueryExpression(attributeName, filter.AdditionalFilter, jsonQueryExpression);
            }

            return jsonQueryExpression;
        }

        /// <summary>
        /// Decides whether a comparison value is quoted in JSONPath. On emails or phoneNumbers,
        /// value and type are always quoted, so 12345 is compared as a string there. Elsewhere,
        /// whole numbers, decimals and booleans stay bare and any other text is quoted.
        /// </summary>
        private bool NeedQuotes(string attributeName, string attributePath, string comparisonValue)
        {
            if ("emails[".Equals(attributeName, StringComparison.InvariantCultureIgnoreCase) || "phoneNumbers[".Equals(attributeName, StringComparison.InvariantCultureIgnoreCase))
            {
                if ("value".Equals(attributePath, StringComparison.InvariantCultureIgnoreCase) || "type".Equals(attributePath, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else
                {
                    if ("primary".Equals(attributeName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
            }

            if (long.TryParse(comparisonValue, out long lval))
            {
                return false;
            }

            if (decimal.TryParse(comparisonValue, out decimal dval))
            {
                return false;
            }

            if (bool.TryParse(comparisonValue, out bool bval))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the text between the first '[' and the first ']'. For emails[type eq
        /// "work"].value the start is 7 and the length 14, giving type eq "work". On parse failure
        /// it sets invalidFilter with an empty detail and returns null, which is why callers check
        /// HasError first.
        /// </summary>
        private IReadOnlyCollection<IScimFilter> ParseScimFilters(UserResourceResponse response, PatchOperation operation)
        {
            int indexPathIni = operation.Path.IndexOf("[") + 1;
            int indexPathEnd = operation.Path.IndexOf("]") - indexPathIni;
            string filterString = operation.Path.Substring(indexPathIni, indexPathEnd).Trim();
            IReadOnlyCollection<IScimFilter> filters = null;
            
            if (!ScimFilter.TryParse(filterString,out filters))
            {
                response.Error = _scimErrors.InvalidFilter("");
            }

            return filters;
        }

        /// <summary>
        /// Writes a value into the resource JSON. Text starting with '{' or '[' is parsed and
        /// inserted as an object or array. For the manager object, the recursion sets the value of
        /// its first property, so a plain GUID string can replace a manager. Anything else is
        /// stored as a string, and a null target is ignored, which the name-part updates rely on.
        /// </summary>
        private void ReplaceValueInUserResourceJson(string valueAsString, JToken targetAttribute)
        {
            if (targetAttribute == null)
            {
                return;
            }
            if (valueAsString.StartsWith("{"))
            {
                JObject valueAsJObject = JObject.Parse(valueAsString);
                targetAttribute.Replace(valueAsJObject);
            }
            else
            {
                if (valueAsString.StartsWith("["))
                {
                    JArray valueAsJObject = JArray.Parse(valueAsString);
                    targetAttribute.Replace(valueAsJObject);
                }
                else
                {
                    if (targetAttribute.Type == JTokenType.Object && targetAttribute.Parent is JProperty && ((JProperty)targetAttribute.Parent).Name == MANAGER_PROPERTY)
                    {
                        ReplaceValueInUserResourceJson(valueAsString, targetAttribute.First().First());
                    }
                    else
                    {
                        targetAttribute.Replace(valueAsString);
                    }
                }
            }
        }

        /// <summary>
        /// Removes a simple attribute. It looks the path up among the core attributes, then under
        /// the extension object with the path as given, then with the extension URN prefix
        /// stripped. Example: urn:...:UserProperties:idArea is found by the third lookup.
        /// </summary>
        private UserResourceResponse RemoveValueInUserResourceJson(UserResourceResponse response, JProperty userResourceAsJson, PatchOperation operation)
        {
            try
            {
                JToken targetAttribute = userResourceAsJson.First.SelectToken("$." + operation.Path);

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties']." + operation.Path);
                }

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties']." + operation.Path.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", ""));
                }

                if (targetAttribute != null)
                {
                    // For a value or an object, removing Parent removes the property that holds
                    // it, so the attribute disappears from the JSON; an array is only emptied and
                    // stays as [].
                    if (targetAttribute is JValue || targetAttribute is JProperty || targetAttribute is JObject)
                    {
                        targetAttribute.Parent.Remove();
                    }
                    else if (targetAttribute is JArray)
                    {
                        ((JArray)targetAttribute).Clear();
                    }
                    else
                    {
                        targetAttribute.Remove();
                    }
                }
            }
            catch (Exception e)
            {
                response.Error = _scimErrors.Error500(e.Message);
            }


            return response;
        }

        /// <summary>
        /// Sets a simple attribute. The lookup tries core attributes, the user-properties extension
        /// (path as given, then prefix stripped) and the enterprise extension (path as given, then
        /// prefix stripped), in that order. The first hit is replaced; when nothing matches, the
        /// path is created from scratch.
        /// </summary>
        private UserResourceResponse AddOrReplaceValueInSimpleAttribute(UserResourceResponse response, JProperty userResourceAsJson, PatchOperation operation)
        {
            try
            {
                JToken targetAttribute = userResourceAsJson.First.SelectToken("$." + operation.Path);

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties']." + operation.Path);
                }

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties']." + operation.Path.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", ""));
                }

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:enterprise:2.0:User']." + operation.Path);
                }

                if (targetAttribute == null)
                {
                    targetAttribute = userResourceAsJson.First.SelectToken("$.['urn:ietf:params:scim:schemas:extension:enterprise:2.0:User']." + operation.Path.Replace("urn:ietf:params:scim:schemas:extension:enterprise:2.0:User:", ""));
                }

                if (targetAttribute != null)
                {
                    // name.formatted also rewrites givenName, middleName and familyName. This
                    // matters because GetFullName builds the stored full name from the parts first
                    // and only falls back to formatted when they are empty.
                    if (operation.Path.Equals("name.formatted", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string value = operation.Value != null ? operation.Value.ToString().Trim() : "";
                        ReplaceValueInUserResourceJson(value, targetAttribute);

                        AddOrReplaceValueInNameFormattedAttribute(userResourceAsJson, value, targetAttribute);
                    }
                    else
                    {
                        ReplaceValueInUserResourceJson(operation.Value != null ? operation.Value.ToString() : "", targetAttribute);
                    }
                }
                else
                {
                    AddValueInUserResourceJson(userResourceAsJson, operation);

                }
            }
            catch (Exception e)
            {
                response.Error = _scimErrors.Error500(e.Message);
            }


            return response;
        }

        /// <summary>
        /// Creates a missing attribute path in the resource JSON and stores the operation's value
        /// at its end. The value is parsed as an object or array when its text starts with '{' or
        /// '['. The walk goes segment by segment until the first missing one, then attaches a
        /// nested chain holding the rest of the path.
        /// </summary>
        private void AddValueInUserResourceJson(JProperty userResourceAsJson, PatchOperation operation)
        {
            JObject valueAsJObject = new JObject(userResourceAsJson);
            string valueAsString = operation.Value != null ? operation.Value.ToString() : "";

            dynamic obj = valueAsString;

            if (valueAsString.StartsWith("{"))
            {
                obj = JObject.Parse(valueAsString);
            }

            if (valueAsString.StartsWith("["))
            {
                obj = JArray.Parse(valueAsString);
            }

            string parent = "";
            string path = "$";

            // The extension URN contains "2.0", whose dot would be taken as a separator. It is
            // written with 2_0 and followed by a dot, then split, and each segment is restored to
            // 2.0. Example: urn:...:prirenor:2.0:UserProperties:idArea splits into the URN and
            // idArea.
            var fields = operation.Path.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "urn:ietf:params:scim:schemas:extension:prirenor:2_0:UserProperties.").Split(new Char[] { '.' });
            JToken child = null;

            for (int i = 0; i < fields.Length; i++)
            {
                parent = path;

                if (fields[i].Contains("urn:ietf:params:scim:schemas:extension:prirenor:2_0:UserProperties"))
                {
                    fields[i] = fields[i].Replace("urn:ietf:params:scim:schemas:extension:prirenor:2_0:UserProperties", "urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties");
                }

                path += "." + fields[i];
                child = userResourceAsJson.First.SelectToken(path);

                // While segments exist, only their presence matters; the loop moves on and the
                // parent token is looked up again from parent once a missing segment is found.
                if (child != null)
                {
                    if (child.Count() > 0)
                    {
                        child = child.First();
                    }
                }

                if (child == null)
                {
                    // Example: for path a.b.c with none of the segments present, the first pass (i
                    // = 0) builds the property a holding {"b":{"c":value}} and sets it on the
                    // root. For name.middleName with name present, the second pass adds middleName
                    // to name.
                    JProperty newElement = CreateJObjectRecursively(fields, fields.Length - 1, i, obj);

                    if (newElement != null)
                    {
                        child = userResourceAsJson.First.SelectToken(parent);

                        // A parent holding a plain value, such as a null name, is replaced by a
                        // new object that contains the new property; an existing object simply
                        // gets the property set. The loop stops after attaching because the chain
                        // already holds the rest of the path.
                        if (child != null && child is JValue)
                        {
                            child.Replace(new JObject(newElement));

                            if (operation.Path.Equals("name.formatted", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string value = operation.Value != null ? operation.Value.ToString().Trim() : "";
                                AddOrReplaceValueInNameFormattedAttribute(userResourceAsJson, value, child);
                            }

                            break;
                        }
                        else if (child != null)
                        {
                            child[newElement.Name] = newElement.Value;

                            if (operation.Path.Equals("name.formatted", StringComparison.InvariantCultureIgnoreCase))
                            {
                                string value = operation.Value != null ? operation.Value.ToString().Trim() : "";
                                AddOrReplaceValueInNameFormattedAttribute(userResourceAsJson, value, child);
                            }

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits a formatted name on single spaces into name parts. One word sets givenName and
        /// clears middle and family. Two set given and family and clear middle, and three set all
        /// three. Four or more put the first two into given and middle, and each remaining word
        /// goes into familyName after a space. Missing part tokens are created under $.name.
        /// </summary>
        private void AddOrReplaceValueInNameFormattedAttribute(JProperty userResourceAsJson, string formattedValue, JToken targetAttribute)
        {
            JToken givenNameToken = userResourceAsJson.First.SelectToken("$.name.givenName");
            JToken middleNameToken = userResourceAsJson.First.SelectToken("$.name.middleName");
            JToken familyNameToken = userResourceAsJson.First.SelectToken("$.name.familyName");

            string[] names = formattedValue.Split(' ');
            if (names.Length == 1)
            {
                if (givenNameToken != null)
                    ReplaceValueInUserResourceJson(names[0], givenNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["givenName"] = names[0];

                ReplaceValueInUserResourceJson("", middleNameToken);
                ReplaceValueInUserResourceJson("", familyNameToken);
            }
            else if (names.Length == 2)
            {
                if (givenNameToken != null)
                    ReplaceValueInUserResourceJson(names[0], givenNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["givenName"] = names[0];
                ReplaceValueInUserResourceJson("", middleNameToken);
                if (familyNameToken != null)
                    ReplaceValueInUserResourceJson(names[1], familyNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["familyName"] = names[1];

            }
            else if (names.Length == 3)
            {
                if (givenNameToken != null)
                    ReplaceValueInUserResourceJson(names[0], givenNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["givenName"] = names[0];
                if (middleNameToken != null)
                    ReplaceValueInUserResourceJson(names[1], middleNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["middleName"] = names[1];

                if (familyNameToken != null)
                    ReplaceValueInUserResourceJson(names[2], familyNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["familyName"] = names[2];

            }
            else if (names.Length >= 4)
            {
                if (givenNameToken != null)
                    ReplaceValueInUserResourceJson(names[0], givenNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["givenName"] = names[0];

                if (middleNameToken != null)
                    ReplaceValueInUserResourceJson(names[1], middleNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["middleName"] = names[1];

                StringBuilder builder = new StringBuilder();
                for (int i = 2; i < names.Length; i++)
                {
                    builder.Append(" ").Append(names[i]);
                }

                if (familyNameToken != null)
                    ReplaceValueInUserResourceJson(builder.ToString(), familyNameToken);
                else
                    userResourceAsJson.First.SelectToken("$.name")["familyName"] = builder.ToString();

            }
        }

        /// <summary>
        /// Builds a nested property chain from the last segment back to stop, wrapping each inner
        /// property in an object. Example: segments a, b, c with index 2 and stop 0 give a: {b: {c:
        /// obj}}.
        /// </summary>
        private JProperty CreateJObjectRecursively(string[] attributeNames, int index, int stop, dynamic obj)
        {
            JProperty child1 = new JProperty(attributeNames[index], obj is JProperty ? new JObject(obj) : obj);

            if (index > stop)
            {
                return CreateJObjectRecursively(attributeNames, index - 1, stop, child1);
            }

            return child1;
        }

        /// <summary>
        /// Handles add or replace with no path. Only a JSON object value is used, and only its
        /// first property: {"displayName":"X"} replaces $.displayName or adds it at the root.
        /// Values that are not objects change nothing.
        /// </summary>
        private UserResourceResponse AddOrReplaceValueInObjectAttribute(UserResourceResponse response, JProperty userResourceAsJson, PatchOperation operation)
        {
            try
            {
                string valueAsString = operation.Value != null ? operation.Value.ToString() : "";

                if (valueAsString.StartsWith("{"))
                {
                    JObject valueAsJObject = JObject.Parse(valueAsString);

                    string attributeName = valueAsJObject.Children<JProperty>().First().Name;

                    JToken targetAttribute = userResourceAsJson.First.SelectToken("$." + attributeName);

                    if (targetAttribute == null)
                    {
                        targetAttribute = userResourceAsJson.First.SelectToken("$");
                        targetAttribute[attributeName] = valueAsJObject.Children<JProperty>().First().Value;
                    }
                    else
                    {
                        targetAttribute.Replace(valueAsJObject.Children<JProperty>().First().Value);
                    }

                }
            }
            catch (Exception e)
            {
                response.Error = _scimErrors.Error500(e.Message);
            }

            return response;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sync definitions always start with the fixed core mappings and are followed by one
        /// definition for each catalog property that resolves to an attribute; the required flags
        /// here feed GetRequeridedAttributesDefinitions.
        /// </summary>
        private List<Definition> GetUserSynchronizationDefinitions()
        {
            List<Definition> Definitions = new List<Definition>();

            AddWFUserDefinitions(Definitions);
            AddUserProperties(Definitions);

            return Definitions;
        }

        /// <summary>
        /// Each catalog property with a CUserProperty and related attribute becomes an extended
        /// definition whose source and target are both the attribute's Source, so extension keys in
        /// the sync JSON must use that name.
        /// </summary>
        private void AddUserProperties(List<Definition> definitions)
        {
            IEnumerable<UserProperty> userPropertyList = _scimUtil.GetSimpleUserPropertiesFromCatalog();
            if (userPropertyList.ToList().Count > 0)
            {

                foreach (UserProperty userProperty in userPropertyList)
                {
                    CUserProperty defaultUserProperty = _userPropertyManager.GetUserProperty(userProperty.Id);

                    if (defaultUserProperty == null) continue;

                    CAttribute attribute = defaultUserProperty.RelatedAttribute;

                    if (attribute == null) continue;

                    Definition Definition = new Definition();
                    Definition.SourceAttribute = attribute.Source;
                    Definition.TargetAttribute = attribute.Source;
                    Definition.Type = _scimUtil.ParsePrirenorDataTypeToUserSyncDefinition(attribute.Source != null ? attribute.AttributeType.DataType : EDataType.VarChar);
                    Definition.IsRequired = userProperty.Required;
                    Definition.IsExtended = true;
                    definitions.Add(Definition);

                }
            }
        }

        /// <summary>
        /// Eight fixed mappings from SCIM names to user columns. Both domain and userName read the
        /// SCIM userName, which MappingScimAttributesToUserSynData splits into its domain and name
        /// parts.
        /// </summary>
        private void AddWFUserDefinitions(List<Definition> definitions)
        {
            Definition enabled = new Definition();
            enabled.SourceAttribute = "active";
            enabled.TargetAttribute = "enabled";
            enabled.Type = "boolean";

            Definition contactEmail = new Definition();
            contactEmail.SourceAttribute = "emails";
            contactEmail.TargetAttribute = "contactEmail";
            contactEmail.Type = "string";
            contactEmail.IsRequired = true;

            Definition domain = new Definition();
            domain.SourceAttribute = USERNAME_PROPERTY;
            domain.TargetAttribute = DOMAIN_PROPERTY;
            domain.Type = "string";
            domain.IsRequired = true;


            Definition userName = new Definition();
            userName.SourceAttribute = USERNAME_PROPERTY;
            userName.TargetAttribute = USERNAME_PROPERTY;
            userName.Type = "string";
            userName.IsRequired = true;

            Definition fullName = new Definition();
            fullName.SourceAttribute = "name";
            fullName.TargetAttribute = "fullName";
            fullName.Type = "string";
            fullName.IsRequired = true;

            Definition contactCell = new Definition();
            contactCell.SourceAttribute = "phoneNumbers";
            contactCell.TargetAttribute = "contactCell";
            contactCell.Type = "string";

            Definition roles = new Definition();
            roles.SourceAttribute = "roles";
            roles.TargetAttribute = "roles";
            roles.Type = "string";
            roles.IsRequired = false;

            Definition manager = new Definition();
            manager.SourceAttribute = MANAGER_PROPERTY;
            manager.TargetAttribute = "idBossUser";
            manager.Type = "string";
            manager.IsRequired = false;


            definitions.Add(enabled);
            definitions.Add(contactEmail);
            definitions.Add(domain);
            definitions.Add(userName);
            definitions.Add(fullName);
            definitions.Add(contactCell);
            definitions.Add(roles);
            definitions.Add(manager);
        }


        /// <summary>
        /// Flattens a SCIM resource into the JSON record that user sync consumes, keyed by target
        /// column names. It always returns a list with one Data item whose HashPkey is the raw
        /// userName. userPropertyError is set to an extension key not found in the catalog; when
        /// several are unknown, the last one wins, and every key is still copied into the record.
        /// </summary>
        private List<Data> MappingScimAttributesToUserSynData(IEnumerable<UserProperty> userPropertyList, UserResource userResource, out string userPropertyError)
        {
            userPropertyError = null;
            JObject userResourceAsJson = new JObject();
            userResourceAsJson.Add("idUser", userResource.IdUser);

            // A missing Active value counts as false, written as the lowercase text "false".
            bool active = userResource.Active.HasValue ? userResource.Active.Value : false;

            userResourceAsJson.Add("enabled", active.ToString().ToLower());

            string contactCell;
            if (TryGetContactCell(userResource.PhoneNumbers, out contactCell))
            {
                userResourceAsJson.Add("contactCell", contactCell);
            }

            string contactEmail;
            if (TryGetContactEmail(userResource.Emails, out contactEmail))
            {
                userResourceAsJson.Add("contactEmail", contactEmail);
            }


            List<int> rolesIds;
            if (TryGetRoles(userResource.Roles, out rolesIds))
            {
                // The roles key is written only when TryGetRoles succeeds: no roles in the request
                // give an empty array, while roles that match no known role omit the key.
                userResourceAsJson.Add("roles", Newtonsoft.Json.Linq.JToken.FromObject(rolesIds));
            }

            if (userResource.ExtensionEnterpriseUser != null)
            {
                // manager is the boss's numeric id from GetManager and is written only when the
                // enterprise extension is present.
                userResourceAsJson.Add(MANAGER_PROPERTY, GetManager(userResource.ExtensionEnterpriseUser.Manager));
            }

            Guid guidUser;
            if (Guid.TryParse(userResource.Identifier, out guidUser))
            {
                userResourceAsJson.Add(USER_ID_PROPERTY, guidUser.ToString());
            }

            // The deleted flag travels in contactMessenger; the existing-user checks and
            // GetCUserByIdOrUsername read it back from there.
            userResourceAsJson.Add("contactMessenger", userResource.IsDeleted.ToString());

            //Add simple user properties from request
            if (userResource.PrirenorUserProperties != null)
            {
                foreach (KeyValuePair<string, object> item in userResource.PrirenorUserProperties)
                {
                    // Request keys are compared to catalog names after the same renaming used on
                    // output, so a catalog entry Area is matched by the key idArea.
                    if (userPropertyList.ToList().FirstOrDefault(u => GetWFUserNameFromCatalogName(u.CatalogName) == item.Key) == null)
                    {
                        userPropertyError = item.Key;
                    }

                    userResourceAsJson.Add(item.Key, item.Value?.ToString());
                }
            }

            userResourceAsJson.Add("fullName", GetFullName(userResource.Name));
            AddDomain(userResourceAsJson, userResource);
            userResourceAsJson.Add(USERNAME_PROPERTY, AuthenticationTools.ExtractUsername(userResource.UserName));
            Data userSyncChild = new Data();
            userSyncChild.HashJsonAsString = JsonConvert.SerializeObject(userResourceAsJson);
            // HashPkey keys the per-record error maps in CreateUser and UpdateFullUser.
            userSyncChild.HashPkey = userResource.UserName;

            return new List<Data>() { userSyncChild };
        }

        /// <summary>
        /// The domain comes from userName. Only when that yields nothing and the SCIMDomainGuess
        /// setting is true (default false) is it guessed from the emails.
        /// </summary>
        private void AddDomain(JObject json, UserResource userResource)
        {
            string domain = AuthenticationTools.ExtractDomain(userResource.UserName);

            if (string.IsNullOrEmpty(domain) && CSettingsFactory.GetValue<bool>("SCIMDomainGuess", false))
            {
                domain = TryToExtractDomainFromEmail(userResource);
            }

            json.Add(DOMAIN_PROPERTY, domain);
        }

        /// <summary>
        /// Prefers the first email with type work or primary true, and otherwise takes the first
        /// email in the list.
        /// </summary>
        private string TryToExtractDomainFromEmail(UserResource userResource)
        {
            if (userResource.Emails != null && userResource.Emails.Count() > 0)
            {
                var primaryWorkEmail = userResource.Emails.FirstOrDefault(e => e.Type == "work" || e.Primary == true);
                if (primaryWorkEmail != null)
                {
                    return GetEmailDomainPart(primaryWorkEmail.Value);
                }

                var firstEmail = userResource.Emails.First();
                return GetEmailDomainPart(firstEmail.Value);
            }

            //If we can not find domain from email return default domain.
            return DOMAIN_PROPERTY;
        }

        private string GetEmailDomainPart(string email)
        {
            string[] parts = email.Split('@');

            if (parts.Length != 2)
            {
                return string.Empty;
            }

            return parts[1];
        }

        /// <summary>
        /// Chooses the first email marked primary, or else the first email in the list; the method
        /// returns false only when there are no emails.
        /// </summary>
        private bool TryGetContactEmail(IEnumerable<Email> emails, out string contactEmail)
        {
            contactEmail = "";
            if (emails != null && emails.Count() > 0)
            {
                Email contactEmailRequest = emails.Where(x => x.Primary.HasValue && x.Primary.Value).FirstOrDefault();

                if (contactEmailRequest == null)
                {
                    contactEmailRequest = emails.FirstOrDefault();
                }

                contactEmail = contactEmailRequest.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts SCIM role values (role GUID text) to numeric role ids by matching them against
        /// every known role. No roles given returns true with an empty list. Roles given but none
        /// matched returns false, and each unmatched value is skipped.
        /// </summary>
        private bool TryGetRoles(IEnumerable<Role> userRoles, out List<int> rolesIds)
        {
            rolesIds = new List<int>();

            if (userRoles == null || userRoles.Count() == 0)
            {
                return true;
            }

            var businessRoles = userManager.getRoles();
            foreach (Role userRole in userRoles)
            {
                foreach (CRole businessRole in businessRoles)
                {
                    if (businessRole.GuidRole.ToString().Equals(userRole.Value))
                    {
                        rolesIds.Add(businessRole.Id);
                        break;
                    }
                }

            }

            return rolesIds.Count > 0;
        }

        /// <summary>
        /// Returns 0 when no manager value is given and -1 when the value is not a GUID or no user
        /// has it; otherwise it returns the manager's numeric id.
        /// </summary>
        private int GetManager(Manager manager)
        {
            int value = -1;
            if (manager == null || manager.Value == null)
            {
                value = 0;
            }
            else
            {
                Guid _bossGuidUser;
                if (Guid.TryParse(manager.Value, out _bossGuidUser))
                {
                    var managerUser = userManager.getUser(_bossGuidUser);
                    if (managerUser != null)
                    {
                        value = managerUser.Id;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Joins the given, middle and family names with single spaces and trims the result: Ana
        /// with Ruiz gives "Ana Ruiz", and Ana alone gives "Ana". When all parts are blank,
        /// formatted is used.
        /// </summary>
        private string GetFullName(Name name)
        {
            string fullName = "";

            if (name != null)
            {
                fullName = ((string.IsNullOrWhiteSpace(name.GivenName) ? "" : name.GivenName.Trim()) + (string.IsNullOrWhiteSpace(name.MiddleName) ? "" : (" " + name.MiddleName.Trim())) + " " + (string.IsNullOrWhiteSpace(name.FamilyName) ? "" : name.FamilyName.Trim())).Trim();

                if (string.IsNullOrEmpty(fullName))
                {
                    fullName = name.Formatted;
                }
            }


            return fullName;
        }

        /// <summary>
        /// Reverses GetFullName by splitting on single spaces. "Ana Maria de la Cruz" gives given
        /// Ana, middle Maria and family "de la Cruz". Each value passes through the attribute
        /// filter with the requested list, and a blank full name yields null.
        /// </summary>
        private Name CreateNameFromFullName(string fullName, string[] requestedAttributes)
        {
            Name userName = null;

            if (!string.IsNullOrWhiteSpace(fullName))
            {
                fullName = fullName.Trim();
                userName = new Name();
                userName.Formatted = _attributesRequest.GetAttributeValue("name.formatted", fullName, requestedAttributes);

                var names = fullName.Split(' ');
                if (names.Length == 1)
                {
                    userName.GivenName = _attributesRequest.GetAttributeValue("name.givenname", names[0], requestedAttributes);
                }
                else if (names.Length == 2)
                {
                    userName.GivenName = _attributesRequest.GetAttributeValue("name.givenname", names[0], requestedAttributes);
                    userName.FamilyName = _attributesRequest.GetAttributeValue("name.familyname", names[1], requestedAttributes);
                }
                else if (names.Length == 3)
                {
                    userName.GivenName = _attributesRequest.GetAttributeValue("name.givenname", names[0], requestedAttributes);
                    userName.MiddleName = _attributesRequest.GetAttributeValue("name.middlename", names[1], requestedAttributes);
                    userName.FamilyName = _attributesRequest.GetAttributeValue("name.familyname", names[2], requestedAttributes);
                }
                else if (names.Length >= 4)
                {
                    userName.GivenName = _attributesRequest.GetAttributeValue("name.givenname", names[0], requestedAttributes);
                    userName.MiddleName = _attributesRequest.GetAttributeValue("name.middlename", names[1], requestedAttributes);

                    StringBuilder builder = new StringBuilder();
                    for (int i = 2; i < names.Length; i++)
                    {
                        builder.Append(" ").Append(names[i]);
                    }
                    userName.FamilyName = _attributesRequest.GetAttributeValue("name.familyname", builder.ToString().Trim(), requestedAttributes);

                }
            }
            return userName;
        }

        /// <summary>
        /// Chooses the first number of type mobile (any case), then the first marked primary, then
        /// the first in the list; the method returns false only when there are none.
        /// </summary>
        private bool TryGetContactCell(IEnumerable<PhoneNumber> phoneNumbers, out string contactCell)
        {
            contactCell = "";
            if (phoneNumbers != null && phoneNumbers.Count() > 0)
            {
                PhoneNumber contactCellRequest = phoneNumbers.Where(x => "mobile".Equals(x.Type, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                if (contactCellRequest == null)
                {
                    contactCellRequest = phoneNumbers.Where(x => x.Primary.HasValue && x.Primary.Value).FirstOrDefault();
                }

                if (contactCellRequest == null)
                {
                    contactCellRequest = phoneNumbers.FirstOrDefault();
                }

                contactCell = contactCellRequest.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the id and metadata from an updated-row DataRow using the guidUser, baCreatedTime
        /// and baLastUpdated columns; the location is the application URL followed by
        /// scim/v2/Users/ and the id.
        /// </summary>
        private void PopulateMetadataAndIdInUserResource(UserResource userResource, DataRow user, HttpContext httpContext)
        {
            if (user != null)
            {
                userResource.Identifier = Convert.ToString(user[USER_ID_PROPERTY]);

                Schema.Metadata metadata = new Schema.Metadata()
                {
                    Created = _scimUtil.ConvertToXSDDatetime(user["baCreatedTime"]?.ToString()),
                    LastModified = _scimUtil.ConvertToXSDDatetime(user["baLastUpdated"]?.ToString()),
                    ResourceType = "User",
                    Location = _authenticationService.GetApplicationUrl(httpContext) + "scim/v2/Users/" + userResource.Identifier
                };

                userResource.Metadata = metadata;
            }
        }

        /// <summary>
        /// Same as the DataRow overload, but it reads the GUID and timestamps from the created sync
        /// record.
        /// </summary>
        private void PopulateMetadataAndIdInUserResource(UserResource userResource, UserSyncRecord user, HttpContext httpContext)
        {
            if (user != null)
            {
                userResource.Identifier = user.GuidUser.ToString();

                Schema.Metadata metadata = new Schema.Metadata()
                {
                    Created = _scimUtil.ConvertToXSDDatetime(user.BaCreatedTime.ToString()),
                    LastModified = _scimUtil.ConvertToXSDDatetime(user.BaLastUpdated.ToString()),
                    ResourceType = "User",
                    Location = _authenticationService.GetApplicationUrl(httpContext) + "scim/v2/Users/" + userResource.Identifier
                };

                userResource.Metadata = metadata;
            }
        }

        /// <summary>
        /// Convenience overload that loads the property catalog on each call; list callers use the
        /// other overload and load the catalog once.
        /// </summary>
        private UserResource MappingUserResourceFromCUser(HttpContext httpContext, CUser user, string[] requestedAttributes, bool includeNullValues = true)
        {
            //Get the user properties for use getSimpleUserPropertiesFromDatabase method
            IEnumerable<UserProperty> simpleUserPropertiesList = _scimUtil.GetSimpleUserPropertiesFromCatalog();
            return MappingUserResourceFromCUser(httpContext, user, requestedAttributes, simpleUserPropertiesList, includeNullValues);
        }

        /// <summary>
        /// Builds the outgoing SCIM resource from a stored user. Each field passes through
        /// _attributesRequest with the requested list, and the extension schema URN is added only
        /// when at least one property value is present.
        /// </summary>
        private UserResource MappingUserResourceFromCUser(HttpContext httpContext, CUser user, string[] requestedAttributes, IEnumerable<UserProperty> simpleUserPropertiesList, bool includeNullValues = true)
        {
            UserResource userResource = new UserResource();
            List<string> schemas = new List<string>();
            schemas.Add("urn:ietf:params:scim:schemas:core:2.0:User");

            userResource.IdUser = user.Id;
            userResource.Identifier = user.UserGuid.ToString();
            // userName is written as name@domain, the form DomainAndUsernameIsValid and AddDomain
            // split again when the resource is sent back.
            userResource.UserName = _attributesRequest.GetAttributeValue("username", user.UserName + "@" + user.Domain, requestedAttributes);
            userResource.Active = _attributesRequest.GetAttributeValue<bool?>("active", user.Enabled, requestedAttributes);
            userResource.Name = _attributesRequest.GetAttributeValue("name", CreateNameFromFullName(user.FullName, requestedAttributes), requestedAttributes);

            userResource.Emails = _attributesRequest.GetAttributeValue("emails", CreateEmailsFromContactEmail(user, requestedAttributes), requestedAttributes); ;
            userResource.PhoneNumbers = _attributesRequest.GetAttributeValue("phonenumbers", CreatePhoneNumberFromContactCell(user, requestedAttributes), requestedAttributes);

            userResource.Roles = _attributesRequest.GetAttributeValue("roles", CreateListRoles(user, requestedAttributes), requestedAttributes);

            // The enterprise extension is always attached; without a boss its manager value is the
            // empty GUID.
            userResource.ExtensionEnterpriseUser = new ExtensionEnterpriseUser();
            userResource.ExtensionEnterpriseUser.Manager = _attributesRequest.GetAttributeValue(MANAGER_PROPERTY, CreateManager(user, requestedAttributes), requestedAttributes);

            Dictionary<string, object> simpleUserPropertiesValuesFromDatabase = GetSimpleUserPropertiesValuesFromDatabase(user, requestedAttributes, simpleUserPropertiesList, includeNullValues);
            if (simpleUserPropertiesValuesFromDatabase != null && simpleUserPropertiesValuesFromDatabase.Count > 0)
            {
                schemas.Add("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties");
                userResource.PrirenorUserProperties = simpleUserPropertiesValuesFromDatabase;
            }

            userResource.Schemas = schemas;
            userResource.Metadata = _attributesRequest.GetAttributeValue("metadata", CreateMetadataFromCUser(httpContext, user, requestedAttributes), requestedAttributes);

            return userResource;
        }

        /// <summary>
        /// The location matches the one PopulateMetadataAndIdInUserResource writes, which is the
        /// application URL, then scim/v2/Users/, then the user GUID.
        /// </summary>
        private Schema.Metadata CreateMetadataFromCUser(HttpContext httpContext, CUser user, string[] requestedAttributes)
        {
            return new Schema.Metadata()
            {
                Created = _attributesRequest.GetAttributeValue("metadata.created", _scimUtil.ConvertToXSDDatetime(user.CreatedTime), requestedAttributes),
                LastModified = _attributesRequest.GetAttributeValue("metadata.lastmodified", _scimUtil.ConvertToXSDDatetime(user.LastUpdated), requestedAttributes),
                ResourceType = _attributesRequest.GetAttributeValue("metadata.resourcetype", "User", requestedAttributes),
                Location = _attributesRequest.GetAttributeValue("metadata.location", _authenticationService.GetApplicationUrl(httpContext) + "scim/v2/Users/" + user.UserGuid, requestedAttributes)
            };
        }

        /// <summary>
        /// A stored contactCell becomes a one-entry list typed mobile and primary; an empty value
        /// gives null.
        /// </summary>
        private List<PhoneNumber> CreatePhoneNumberFromContactCell(CUser user, string[] requestedAttributes)
        {
            if (string.IsNullOrEmpty(user.ContactCell))
            {
                return null;
            }

            PhoneNumber phoneNumber = new PhoneNumber();

            phoneNumber.Type = _attributesRequest.GetAttributeValue("phonenumbers.type", "mobile", requestedAttributes);
            phoneNumber.Value = _attributesRequest.GetAttributeValue("phonenumbers.value", user.ContactCell, requestedAttributes);
            phoneNumber.Primary = _attributesRequest.GetAttributeValue<bool?>("phonenumbers.primary", true, requestedAttributes);

            return new List<PhoneNumber>() { phoneNumber };
        }

        /// <summary>
        /// A stored email becomes a one-entry list typed work and primary; an empty value gives
        /// null.
        /// </summary>
        private List<Email> CreateEmailsFromContactEmail(CUser user, string[] requestedAttributes)
        {
            if (string.IsNullOrEmpty(user.Email))
            {
                return null;
            }

            Email email = new Email();

            email.Type = _attributesRequest.GetAttributeValue("emails.type", "work", requestedAttributes);
            email.Value = _attributesRequest.GetAttributeValue("emails.value", user.Email, requestedAttributes);
            email.Primary = _attributesRequest.GetAttributeValue<bool?>("emails.primary", true, requestedAttributes);

            return new List<Email>() { email };
        }

        /// <summary>
        /// Each role becomes its GUID and display name; a user without roles gets null, not an
        /// empty list.
        /// </summary>
        private List<Role> CreateListRoles(CUser user, string[] requestedAttributes)
        {
            var roles = new List<Role>();

            if (user.Roles == null || user.Roles.Count <= 0)
            {
                return null;
            }

            foreach (CRole role in user.Roles)
            {
                roles.Add(new Role() { Value = _attributesRequest.GetAttributeValue("roles.value", role.GuidRole.ToString(), requestedAttributes), Display = _attributesRequest.GetAttributeValue("roles.display", role.DisplayName, requestedAttributes) });
            }

            return roles;
        }

        /// <summary>
        /// With BossId above 0, the boss is loaded and the manager gets the boss's GUID, a relative
        /// ../Users/ reference and the boss's full name.
        /// </summary>
        private Manager CreateManager(CUser user, string[] requestedAttributes)
        {
            Manager manager = new Manager() { Value = Guid.Empty.ToString() };

            if (user.BossId > 0)
            {
                CUser bossUser = userManager.getUser(user.BossId);
                manager.Value = bossUser.UserGuid.ToString();
                manager.Ref = "../Users/" + bossUser.UserGuid.ToString();
                manager.DisplayName = bossUser.FullName;
            }
            return manager;
        }

        /// <summary>
        /// Reads extension property values from the user's hashtable, whose keys are lowercase
        /// column names, after mapping each catalog name to its column. Catalog entries named
        /// manager or userid are skipped. A DBNull or a filtered-out value is added as null only
        /// when includeNullValues is set.
        /// </summary>
        private Dictionary<string, object> GetSimpleUserPropertiesValuesFromDatabase(CUser user, string[] requestedAttributes, IEnumerable<UserProperty> simpleUserPropertiesList, bool includeNullValues = true)
        {
            Hashtable userPropertiesValuesFromDatabase = user.getUserPropertiesAsHashTableForSCIM();
            Dictionary<string, object> simpleUserPropertiesValuesFromDatabase = new Dictionary<string, object>();

            foreach (UserProperty userProperty in simpleUserPropertiesList)
            {
                string elementName = userProperty.CatalogName.ToLower();

                if (elementName == MANAGER_PROPERTY || elementName == "userid")
                {
                    continue;
                }

                string userPropertyName = GetWFUserNameFromCatalogName(userProperty.CatalogName);
                var userPropertyValue = userPropertiesValuesFromDatabase[userPropertyName.ToLower()];

                if (!(userPropertyValue is DBNull))
                {
                    userPropertyValue = _attributesRequest.GetAttributeValue(userPropertyName.ToLower(), userPropertyValue, requestedAttributes);

                    if (userPropertyValue != null)
                        simpleUserPropertiesValuesFromDatabase.Add(userPropertyName, userPropertyValue);
                    else if (includeNullValues)
                        simpleUserPropertiesValuesFromDatabase.Add(userPropertyName, null);

                }
                else if (includeNullValues)
                {
                    simpleUserPropertiesValuesFromDatabase.Add(userPropertyName, null);
                }

            }

            return simpleUserPropertiesValuesFromDatabase;
        }

        /// <summary>
        /// The switch is case-sensitive; only these four exact catalog names map to id columns, and
        /// any other name is used as is.
        /// </summary>
        private string GetWFUserNameFromCatalogName(string catalogName)
        {
            switch (catalogName)
            {
                case "Area":
                    return "idArea";

                case "Location":
                    return "idLocation";

                case "BossUser":
                    return "idBossUser";

                case "TimeZone":
                    return "idTimeZone";
            }

            return catalogName;
        }

        /// <summary>
        /// Removes spaces and the two schema URN prefixes, lowercases, and splits on commas. For
        /// example, "userName, name.givenName" gives username and name.givenname, which match the
        /// lowercase keys used when mapping. Null or empty input gives an empty array.
        /// </summary>
        private string[] ParseRequestedAttributes(string attributes)
        {
            string[] fieldsRequested = new string[] { };

            if (!string.IsNullOrEmpty(attributes))
            {
                attributes = attributes.Replace(" ", "").Replace("urn:ietf:params:scim:schemas:core:2.0:User:", "").Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "").ToLower();
                fieldsRequested = attributes.Split(',');
            }

            return fieldsRequested;
        }

        /// <summary>
        /// Operators without a case here map to an empty string.
        /// </summary>
        private string GetComparator(ComparisonOperator comparator)
        {
            switch (comparator)
            {
                case ComparisonOperator.Equals:
                    return "==";
                case ComparisonOperator.NoEquals:
                    return "!=";
                case ComparisonOperator.GreaterThan:
                    return ">";
                case ComparisonOperator.GreaterThanOrEqual:
                    return ">=";
                case ComparisonOperator.LessThan:
                    return "<";
                case ComparisonOperator.LessThanOrEqual:
                    return "<=";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Checks the domain and user-name parts of a SCIM userName. A domain longer than the
        /// column is an error unless truncation is enabled, and with truncation its first
        /// DOMAIN_LENGTH characters must have a valid format. The name part must be at most 100
        /// characters and valid. Each failing check overwrites response.Error, so the last failure
        /// found is the one returned.
        /// </summary>
        private UserResourceResponse DomainAndUsernameIsValid(string username)
        {
            UserResourceResponse response = new UserResourceResponse();

            string domain = AuthenticationTools.ExtractDomain(username);
            string userPath = AuthenticationTools.ExtractUsername(username);

            if (!string.IsNullOrEmpty(domain)
                && domain.Length > DOMAIN_LENGTH
                && !TruncateSCIMBasicAttributesThatExceedTheLimit())
            {
                response.Error = _scimErrors.AttributeExceedsTheMaximumSize(DOMAIN_PROPERTY, DOMAIN_LENGTH);
            }

            if (!string.IsNullOrEmpty(domain))
            {
                bool notAllowed = false;
                if (domain.Length > DOMAIN_LENGTH
                    && TruncateSCIMBasicAttributesThatExceedTheLimit()
                    && !ValidatorFormat.IsValidDomain(domain.Substring(0, DOMAIN_LENGTH)))
                {
                    notAllowed = true;
                }
                else if (domain.Length <= DOMAIN_LENGTH && !ValidatorFormat.IsValidDomain(domain))
                {
                    notAllowed = true;
                }

                if (notAllowed)
                {
                    response.Error = _scimErrors.InvalidSyntax("The \"domain\" has an invalid format, see the Prirenor documentation to know the allowed formats");
                }
            }

            if (!string.IsNullOrEmpty(userPath) && userPath.Length > 100)
            {
                response.Error = _scimErrors.AttributeExceedsTheMaximumSize("user name part", 100);
            }
            else if (!ValidatorFormat.IsValidUserName(userPath))
            {
                response.Error = _scimErrors.InvalidSyntax("The \"user name part\" has an invalid format, see the Prirenor documentation to know the allowed formats");
            }


            return response;
        }

        /// <summary>
        /// Reads SCIMFilterMaxReturnedResources; a missing, unparsable, zero or negative value
        /// falls back to 500.
        /// </summary>
        private int GetSCIMFilterMaxReturnedResources()
        {
            int maxResults;
            if (!int.TryParse(_applicationSettings.GetAppSetting("SCIMFilterMaxReturnedResources", "0"), out maxResults))
            {
                maxResults = 0;
            }

            return maxResults > 0 ? maxResults : 500;
        }
        #endregion

        #region String processing
        /// <summary>
        /// Truncation is on unless the setting holds something other than "true" (any case); the
        /// default value is "true".
        /// </summary>
        private bool TruncateSCIMBasicAttributesThatExceedTheLimit()
        {
            return "true".Equals(_applicationSettings.GetAppSetting("TruncateSCIMBasicAttributesThatExceedTheLimit", "true"), StringComparison.InvariantCultureIgnoreCase);
        }

        private string MappingScimSortOrderToPrirenorSortOrder(string sortOrder)
        {
            if ("descending".Equals(sortOrder, StringComparison.InvariantCultureIgnoreCase))
            {
                sortOrder = "DESC";
            }
            else
            {
                sortOrder = "ASC";
            }

            return sortOrder;
        }

        /// <summary>
        /// Rewrites SCIM attribute names in filter text to user columns. A name matches only after
        /// a space, the start or '(' and before a space, so "emails.value eq 'x'" becomes
        /// "contactEmail eq 'x'". Every name part maps to fullName and id maps to guidUser.
        /// </summary>
        private string MappingScimAttributesToPrirenorAttributes(string attributes)
        {
            attributes = attributes.Replace("urn:ietf:params:scim:schemas:core:2.0:User:", "");
            attributes = attributes.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "");
            attributes = attributes.Replace("urn:scim:schemas:extension:enterprise:1.0:", "");

            attributes = Regex.Replace(attributes, " emails ", " contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^emails ", "contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(emails ", "(contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " emails.value ", " contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"^emails.value ", "contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(emails.value ", "(contactEmail ", RegexOptions.IgnoreCase);

            attributes = Regex.Replace(attributes, " phoneNumbers ", " contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^phoneNumbers ", "contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(phoneNumbers ", "(contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " phoneNumbers.value ", " contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^phoneNumbers.value ", "contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(phoneNumbers.value ", "(contactCell ", RegexOptions.IgnoreCase);

            attributes = Regex.Replace(attributes, " name ", " fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^name ", "fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(name ", "(fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " name.formatted ", " fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^name.formatted ", "fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(name.formatted ", "(fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " name.familyName ", " fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^name.familyName ", "fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(name.familyName ", "(fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " name.givenName ", " fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^name.givenName ", "fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(name.givenName ", "(fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " name.middleName ", " fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^name.middleName ", "fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(name.middleName ", "(fullName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " id ", " guidUser ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^id ", "guidUser ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(id ", "(guidUser ", RegexOptions.IgnoreCase);

            // Filtered forms such as emails[type eq 'work'].value followed by a space collapse to
            // the single column contactEmail or contactCell.
            attributes = Regex.Replace(attributes, @" emails\[.*\].\w+\s", " contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"^emails\[.*\].\w+\s", "contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(emails\[.*\].\w+\s", "(contactEmail ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @" phoneNumbers\[.*\].\w+\s", " contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"^phoneNumbers\[.*\].\w+\s", "contactCell ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, @"\(phoneNumbers\[.*\].\w+\s", "(contactCell ", RegexOptions.IgnoreCase);

            return attributes;
        }

        /// <summary>
        /// For role filters, display becomes roleDisplayName and value becomes guidRole, with the
        /// same word-boundary rules as the user mapping but without the '(' forms.
        /// </summary>
        private string MappingScimAttributesToPrirenorRoleAttributes(string attributes)
        {
            attributes = attributes.Replace("urn:ietf:params:scim:schemas:core:2.0:User:", "");
            attributes = attributes.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "");
            attributes = attributes.Replace("urn:scim:schemas:extension:enterprise:1.0:", "");

            attributes = Regex.Replace(attributes, " display ", " roleDisplayName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^display ", "roleDisplayName ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, " value ", " guidRole ", RegexOptions.IgnoreCase);
            attributes = Regex.Replace(attributes, "^value ", "guidRole ", RegexOptions.IgnoreCase);

            return attributes;
        }

        /// <summary>
        /// The patterns are anchored at both ends, so only a whole sort name is rewritten:
        /// "emails.value" becomes contactEmail, while "userName" passes through unchanged.
        /// </summary>
        private string MappingScimSortByToPrirenorSortBy(string sortBy)
        {
            sortBy = sortBy.Replace("urn:ietf:params:scim:schemas:core:2.0:User:", "");
            sortBy = sortBy.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "");
            sortBy = sortBy.Replace("urn:scim:schemas:extension:enterprise:1.0:", "");


            sortBy = Regex.Replace(sortBy, "^emails$", "contactEmail", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^emails.value$", "contactEmail", RegexOptions.IgnoreCase);

            sortBy = Regex.Replace(sortBy, "^phoneNumbers$", "contactCell", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^phoneNumbers.value$", "contactCell", RegexOptions.IgnoreCase);

            sortBy = Regex.Replace(sortBy, "^name$", "fullName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^name.formatted$", "fullName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^name.familyName$", "fullName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^name.givenName$", "fullName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^name.middleName$", "fullName", RegexOptions.IgnoreCase);

            sortBy = Regex.Replace(sortBy, "^userfullName$", "userName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^fullfullName$", "fullName", RegexOptions.IgnoreCase);

            return sortBy;
        }

        /// <summary>
        /// These patterns are anchored only at the start, so any sort name beginning with display
        /// or value has that prefix replaced.
        /// </summary>
        private string MappingScimSortByToPrirenorRoleSortBy(string sortBy)
        {
            sortBy = sortBy.Replace("urn:ietf:params:scim:schemas:core:2.0:User:", "");
            sortBy = sortBy.Replace("urn:ietf:params:scim:schemas:extension:prirenor:2.0:UserProperties:", "");
            sortBy = sortBy.Replace("urn:scim:schemas:extension:enterprise:1.0:", "");


            sortBy = Regex.Replace(sortBy, "^display", "roleDisplayName", RegexOptions.IgnoreCase);
            sortBy = Regex.Replace(sortBy, "^value", "guidRole", RegexOptions.IgnoreCase);

            return sortBy;
        }

        /// <summary>
        /// Rewrites the first userName comparison in the filter tree. A GUID value becomes a
        /// guidUser comparison with the same operator. Any other value is split by the
        /// AuthenticationTools helpers into (userName op name) and (domain op domain) joined by
        /// and, with '' for an empty part. When the comparison is the root, the new node is
        /// returned; otherwise it replaces the old node in its parent's children.
        /// </summary>
        private Element<Filter> TransformUserNameInFilter(Element<Filter> filter)
        {
            Element<Filter> nodeWithUserName = filter.GetNodes().Where(n => USERNAME_PROPERTY.Equals(n.Token, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            if (nodeWithUserName != null)
            {
                Element<Filter> operatorUserName = nodeWithUserName.Parent;

                Element<Filter> value = operatorUserName.Children.Where(n => n != nodeWithUserName).First();

                string userNameAsValue = string.IsNullOrEmpty(value.Token) ? "" : value.Token.Replace("\"", "").Replace("'", ""); ;

                Guid guidUser;

                //If is a Guid it should be transformed into a Filter, to avoid the Domain verification 
                if (Guid.TryParse(userNameAsValue, out guidUser))
                {
                    Element<Filter> operadorFilter = ElementFactory<Filter>.CreateElement(operatorUserName.Type);
                    operadorFilter.Token = operatorUserName.Token;
                    Element<Filter> attributeFilter = ElementFactory<Filter>.CreateElement(ElementTypes.Variable);
                    attributeFilter.Token = USER_ID_PROPERTY;
                    Element<Filter> valueFilter = ElementFactory<Filter>.CreateElement(ElementTypes.Value);
                    valueFilter.Token = "'" + guidUser.ToString() + "'";

                    operadorFilter.AddChild(attributeFilter);
                    operadorFilter.AddChild(valueFilter);

                    if (operatorUserName == filter)
                    {
                        return operadorFilter;
                    }
                    else
                    {
                        Element<Filter> upperOperator = operatorUserName.Parent;
                        upperOperator.Children[upperOperator.Children.FindIndex(n => n == operatorUserName)] = operadorFilter;
                    }
                }
                else
                {
                    string domain = AuthenticationTools.ExtractDomain(userNameAsValue);
                    string userName = AuthenticationTools.ExtractUsername(userNameAsValue);

                    domain = string.IsNullOrEmpty(domain) ? "''" : domain;
                    userName = string.IsNullOrEmpty(userName) ? "''" : userName;

                    Element<Filter> operadorLogic = ElementFactory<Filter>.CreateElement(operatorUserName.Type);
                    operadorLogic.Token = operatorUserName.Token;

                    Element<Filter> attributeUserName = ElementFactory<Filter>.CreateElement(ElementTypes.Variable);
                    attributeUserName.Token = USERNAME_PROPERTY;
                    Element<Filter> valueUserName = ElementFactory<Filter>.CreateElement(ElementTypes.Value);
                    valueUserName.Token = userName;

                    operadorLogic.AddChild(attributeUserName);
                    operadorLogic.AddChild(valueUserName);

                    Element<Filter> operat = ElementFactory<Filter>.CreateElement(operatorUserName.Type);
                    operat.Token = operatorUserName.Token;
                    Element<Filter> attribut = ElementFactory<Filter>.CreateElement(ElementTypes.Variable);
                    attribut.Token = DOMAIN_PROPERTY;
                    Element<Filter> val = ElementFactory<Filter>.CreateElement(ElementTypes.Value);
                    val.Token = domain;

                    operat.AddChild(attribut);
                    operat.AddChild(val);


                    Element<Filter> andToAddFilter = ElementFactory<Filter>.CreateElement(ElementTypes.LogicalOperator);
                    andToAddFilter.Token = "and";

                    andToAddFilter.AddChild(operadorLogic);
                    andToAddFilter.AddChild(operat);


                    if (operatorUserName == filter)
                    {
                        return andToAddFilter;
                    }
                    else
                    {
                        Element<Filter> upperOperator = operatorUserName.Parent;
                        upperOperator.Children[upperOperator.Children.FindIndex(n => n == operatorUserName)] = andToAddFilter;
                    }
                }

            }

            return filter;
        }
        #endregion

        #region userResource extra validations

        /// <summary>
        /// Checks the mapped record against fixed limits: user name 100, domain DOMAIN_LENGTH,
        /// contactCell 20, email 100 and fullName 200. The user name is never truncated. When
        /// truncation is enabled the other fields are cut in place, for example a 25-character cell
        /// is cut to 20. Otherwise the first field over its limit returns false, with the out
        /// values naming that field and its limit.
        /// </summary>
        private bool VerifyAndTruncatePropertyValues(UserSyncRecord user, out string attributeWithError, out int maxSizeError)
        {
            bool truncateAttributesOnExceedError = TruncateSCIMBasicAttributesThatExceedTheLimit();

            attributeWithError = "userName part";
            maxSizeError = 100;

            if (user.UserName != null && user.UserName.Length > 100)
            {
                return false;
            }

            attributeWithError = "domain part";
            maxSizeError = DOMAIN_LENGTH;

            if (user.Domain != null && user.Domain.Length > DOMAIN_LENGTH)
            {
                if (truncateAttributesOnExceedError)
                {
                    user.Domain = user.Domain.Substring(0, DOMAIN_LENGTH);
                }
                else
                {
                    return false;
                }
            }

            attributeWithError = "phoneNumbers";
            maxSizeError = 20;

            if (user.ContactCell != null && user.ContactCell.Length > 20)
            {
                if (truncateAttributesOnExceedError)
                {
                    user.ContactCell = user.ContactCell.Substring(0, 20);
                }
                else
                {
                    return false;
                }
            }

            attributeWithError = "emails";
            maxSizeError = 100;

            if (user.ContactEmail != null && user.ContactEmail.Length > 100)
            {
                if (truncateAttributesOnExceedError)
                {
                    user.ContactEmail = user.ContactEmail.Substring(0, 100);
                }
                else
                {
                    return false;
                }

            }

            attributeWithError = "fullName combination";
            maxSizeError = 200;
            if (user.FullName != null && user.FullName.Length > 200)
            {
                if (truncateAttributesOnExceedError)
                {
                    user.FullName = user.FullName.Substring(0, 200);
                }
                else
                {
                    return false;
                }

            }

            return true;
        }

        #endregion

        #region Common

        /// <summary>
        /// A GUID string is looked up by GUID, and any other text by user name with an empty domain
        /// argument. A user whose ContactMessenger parses to true is hidden unless getDeletedUsers
        /// is set.
        /// </summary>
        private CUser GetCUserByIdOrUsername(string idUserOrUsername, bool getDeletedUsers)
        {
            CUser user = null;

            Guid guidUser;

            if (Guid.TryParse(idUserOrUsername, out guidUser))
            {
                user = userManager.getUser(guidUser);
            }
            else
            {
                user = userManager.GetUserForAuthentication("", idUserOrUsername);
            }

            if (user == null)
                return null;

            bool userIsDeleted = false;

            if (!getDeletedUsers && bool.TryParse(user.ContactMessenger, out userIsDeleted) && userIsDeleted)
            {
                user = null;
            }

            return user;
        }

        /// <summary>
        /// Uses the current request's authRequestId item and URL for log context; with no current
        /// request it reports an empty GUID and an empty path.
        /// </summary>
        private string GetRequestIdAndPath()
        {
            object authRequestId = HttpContext.Current == null ? Guid.Empty : HttpContext.Current.Items["authRequestId"];
            string path = (HttpContext.Current == null || HttpContext.Current.Request == null || HttpContext.Current.Request.Url == null) ? string.Empty : HttpContext.Current.Request.Url.ToString();
            return string.Format("\nRequest ID:{0} \nRequest Path:{1}", authRequestId, path);
        }

        /// <summary>
        /// Appends a separator and the extracted exception detail to the message, then writes the
        /// result to the event log service.
        /// </summary>
        private void WriteExceptionInEventLog(Exception ex, string message)
        {
            message += "\r\n";
            message += "---------------------------EXCEPTION DETAIL-----------------------\r\n";
            message += UtilServer.ExtractException(ex);

            IEventLogService eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;

            eventLogService.WriteErrorInEventLog(message);
        }

        #endregion
    }
}
