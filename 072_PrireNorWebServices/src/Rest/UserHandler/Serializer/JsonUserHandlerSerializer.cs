/*
 * Turns user, authentication, log, position and pagination value objects into JSONObject and
 * JSONArray payloads for the REST user handler. Each public Serialize overload handles one input
 * type and builds a fresh object, so calls need no particular order and share no state. The full
 * user profile and the user lists go through private helpers that flatten element lists and user
 * rows. The account-expiry flag is computed per domain through the authentication service taken
 * from the global service locator. Dates are formatted through a QueryHandler Util instance made
 * inside each method that needs one.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Service;
using PrireNor.EntityManager.Util;
using PrireNor.Globalization;
using PrireNor.Organization;
using PrireNor.Resources;
using PrireNor.Web.Interfaces.Services;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using Prirenor.Interfaces.AuthLog;
using Prirenor.UtilCommon.JSON;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserHandler.Serializer
{
    /// <summary>
    /// The class has no fields, so one instance can serve any number of calls; every overload
    /// builds and returns new JSON containers and never keeps references to them.
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class JsonUserHandlerSerializer : IJsonUserHandlerSerializer
    {
        /// <summary>
        /// Builds the full profile of one user: scalar settings first, then the four element lists,
        /// the key/value properties and the associated stakeholders, each as an array.
        /// </summary>
        public JSONObject Serialize(UserVO oUser, bool withGuid = false)
        {
            var response = new JSONObject();
            // A null user or one whose IdUser is -1 yields an empty object, so callers get {}
            // rather than an exception when there is no user.
            if (oUser != null && oUser.IdUser != -1)
            {
                if (withGuid)
                {
                    // With withGuid the idUser key holds the string form of the value
                    // PrirenorIdUtil.GetUser returns for the numeric id, instead of the number
                    // itself; userGuid below is written in both cases.
                    response.put("idUser", PrirenorIdUtil.GetUser(oUser.IdUser).ToString());
                }
                else
                {
                    response.put("idUser", oUser.IdUser);
                }

                response.put("userGuid", oUser.GuidUser.ToString());
                response.put("user", oUser.User);
                response.put("userName", oUser.UserName);
                response.put("domain", oUser.Domain);
                // A null delegate name becomes an empty string, so clients always get a string
                // under this key even when no delegate is set.
                response.put("delegateUserName", (oUser.DelegateUserName == null) ? string.Empty : oUser.DelegateUserName);
                response.put("idDelegateUser", oUser.IdDelegateUser);
                // The flag is the inverse of the domain's forced-password-change setting: a domain
                // that forces the change reports false here, one that does not reports true.
                response.put("enableExpireAccount", IsExpirePassEnable(oUser.Domain));
                response.put("groupSeparator", oUser.GroupSeparator);
                response.put("language", oUser.Language);
                response.put("decimalSeparator", oUser.DecimalSeparator);
                response.put("decimalDigits", oUser.DecimalDigits);
                response.put("symbol", oUser.Symbol);
                response.put("shortDateFormat", oUser.ShortDateFormat);
                response.put("timeFormat", oUser.TimeFormat);
                response.put("longDateFormat", oUser.LongDateFormat);
                response.put("twoDigitYearMax", oUser.TwoDigitYearMax);
                response.put("twoDigitYearMaxDelta", oUser.TwoDigitYearMaxDelta);
                response.put("uploadMaxFileSize", oUser.UploadMaxFileSize);
                response.put("allowSaveCredentials", oUser.AllowSaveCredentials);
                response.put("offlineForms", oUser.OfflineForms);
                // The boolean is written as the lowercase text "true" or "false", not as a JSON
                // boolean, so clients compare it as a string.
                response.put("isMultiOrganization", oUser.IsMultiOrganization.ToString().ToLower());
                response.put("sArea", oUser.Area);
                response.put("userFullName", oUser.UserFullName);

                // Each list becomes an array of {id, name, displayName}; a null list still
                // produces an empty array, so all four keys are always present.
                GetElements(response, oUser.Roles, "sRoles");
                GetElements(response, oUser.Skills, "sSkills");
                GetElements(response, oUser.Organizations, "sOrganizations");
                GetElements(response, oUser.Positions, "sPositions");

                // A null property list gives an empty array under sUserProperties, never a missing
                // key.
                var auxUserProperties = new JSONArray();
                if (oUser.UserProperties != null)
                {
                    foreach (UserPropertyVO property in oUser.UserProperties)
                    {
                        JSONObject auxProperties = new JSONObject();
                        auxProperties.put("key", property.Key);
                        auxProperties.put("value", property.Value);
                        auxUserProperties.Add(auxProperties);
                    }
                }

                response.put("sUserProperties", auxUserProperties);
                response.put("sPositionName", oUser.PositionName);
                response.put("sPositionDisplayName", oUser.PositionDisplayName);

                // Each associated stakeholder maps to {idEnt, name, displayName, guid}, with the
                // guid written as a string; a null list gives an empty array.
                var auxStakeholders = new JSONArray();
                if (oUser.StakeholderAssociatedUser != null)
                {
                    foreach (StakeholderAssociatedUser associatedUser in oUser.StakeholderAssociatedUser)
                    {
                        JSONObject auxAssociatedUser = new JSONObject();
                        auxAssociatedUser.put("idEnt", associatedUser.IdEntity);
                        auxAssociatedUser.put("name", associatedUser.EntityName);
                        auxAssociatedUser.put("displayName", associatedUser.EntityDisplayName);
                        auxAssociatedUser.put("guid", associatedUser.GuidEntity.ToString());
                        auxStakeholders.Add(auxAssociatedUser);
                    }
                }

                response.put("associatedStakeholders", auxStakeholders);

                response.put("userPicture", oUser.UserPicture);
                response.put("timeZoneName", oUser.TimeZoneName);
            }

            return response;
        }

        /// <summary>
        /// Writes the array into aux under nameElement and returns nothing; the caller's object is
        /// the output.
        /// </summary>
        private void GetElements(JSONObject aux, List<ElementVO> elements, string nameElement)
        {
            var jsonElements = new JSONArray();
            if (elements != null)
            {
                foreach (ElementVO element in elements)
                {
                    JSONObject jsonElement = new JSONObject();
                    jsonElement.put("id", element.Id);
                    jsonElement.put("name", element.Name);
                    jsonElement.put("displayName", element.DisplayName);
                    jsonElements.Add(jsonElement);
                }
            }

            aux.put(nameElement, jsonElements);
        }

        /// <summary>
        /// The users list must not be null, as the foreach has no guard; each picture entry carries
        /// picture, id, name, email, username and domain, and the id follows the same withGuid rule
        /// as the profile.
        /// </summary>
        public JSONArray Serialize(List<PictureVO> users, bool withGuid = false)
        {
            var response = new JSONArray();

            foreach (var user in users)
            {
                JSONObject json = new JSONObject();
                json.put("picture", user.Picture);
                if (withGuid)
                {
                    json.put("id", PrirenorIdUtil.GetUser(user.Id).ToString());
                }
                else
                {
                    json.put("id", user.Id);
                }

                json.put("name", user.FullName);
                json.put("email", user.ContactEmail);
                json.put("username", user.UserName);
                json.put("domain", user.Domain);
                response.put(json);
            }

            return response;
        }

        /// <summary>
        /// Column headers are rebuilt through Headers, while UserLogsData is already a JSONArray
        /// and is placed under rows as it is; records, total and page come from PagInfo.
        /// </summary>
        public JSONObject Serialize(PaginationUsersLog lstUsers)
        {
            var response = new JSONObject();
            JSONArray aux = Headers(lstUsers.UserLogsColumns);
            JSONArray auxRows = lstUsers.UserLogsData;

            response.put("header", aux);
            response.put("rows", auxRows);
            response.put("gridTitle", lstUsers.GetGridTitle);
            response.put("logTitle", lstUsers.GetLogTitle);
            response.put("records", lstUsers.PagInfo.TotalRecords);
            response.put("total", lstUsers.PagInfo.TotalPages);
            response.put("page", lstUsers.PagInfo.ActualPage);
            return response;
        }

        /// <summary>
        /// Each dictionary entry becomes one row whose idPosition is the dictionary key, not a
        /// field of the CPosition; rows follow the dictionary's enumeration order.
        /// </summary>
        public JSONObject Serialize(Dictionary<int, CPosition> result)
        {
            var response = new JSONObject();
            JSONArray aux = new JSONArray();
            foreach (var item in result)
            {
                var row = new JSONObject();
                row.put("idPosition", item.Key);
                row.put("displayName", item.Value.DisplayName);
                row.put("name", item.Value.Name);
                aux.put(row);
            }

            response.put("positions", aux);
            return response;
        }

        /// <summary>
        /// Only the five formatting settings are emitted; the currency symbol goes under
        /// currencySymbol here, while the profile overload writes it under symbol.
        /// </summary>
        public JSONObject Serialize(UserSettingsVO oUserSettings)
        {
            var oldUser = new JSONObject();
            oldUser.put("currencySymbol", oUserSettings.CurrencySymbol);
            oldUser.put("decimalDigits", oUserSettings.DecimalDigits);
            oldUser.put("decimalSeparator", oUserSettings.DecimalSeparator);
            oldUser.put("groupSeparator", oUserSettings.GroupSeparator);
            oldUser.put("language", oUserSettings.Language);
            return oldUser;
        }

        /// <summary>
        /// The caller picks the key; for example title "disableDelegateUser" with true gives
        /// {"disableDelegateUser":"true"}, the value again being lowercase text.
        /// </summary>
        public JSONObject Serialize(string title, bool disableDelegateUser)
        {
            var json = new JSONObject();
            json.put(title, disableDelegateUser.ToString().ToLower());
            return json;
        }

        /// <summary>
        /// Every element is cast to string by the foreach, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public JSONArray Serialize(ArrayList array)
        {
            var json = new JSONArray();
            foreach (string userProperty in array)
            {
                json.put(userProperty);
            }

            return json;
        }

        /// <summary>
        /// Expired and Locked are written as lowercase text while the other flags go in as they
        /// are; the two dates pass through Util.FormatDateTime.
        /// </summary>
        public JSONObject Serialize(PrireNor.Defs.CAuthenticationInfo authInfo)
        {
            var json = new JSONObject();
            var util = new QueryHandler.Util.Util();

            json.put("isExpired", authInfo.Expired.ToString().ToLower());
            json.put("failedLoginAttempts", authInfo.FailedLoginAttempts);
            json.put("idUser", authInfo.IdUser);
            json.put("isDefaultAdminUser", authInfo.IsDefaultAdminUser);
            json.put("lastChangePasswordDate", util.FormatDateTime(authInfo.LastChangePassword));
            json.put("lastLogonDate", util.FormatDateTime(authInfo.LastLogonDate));
            json.put("isLocked", authInfo.Locked.ToString().ToLower());
            // The password and secretAnswer keys are always present with empty values; nothing
            // from authInfo is read for them.
            json.put("password", string.Empty);
            json.put("secretAnswer", string.Empty);
            json.put("secretQuestion", authInfo.SecretQuestion);

            // observation and requestDate appear only when a pending request exists, so clients
            // must treat both keys as optional.
            if (authInfo.UserPendingRequest != null)
            {
                json.put("observation", authInfo.UserPendingRequest.Observation);
                json.put("requestDate", util.FormatDateTime(authInfo.UserPendingRequest.RequestDate));
            }

            return json;
        }

        /// <summary>
        /// This list form always asks for removableFromUserGroup and keeps numeric ids, since
        /// withGuid is left at its default.
        /// </summary>
        public JSONObject Serialize(List<UserVO> lstUsers)
        {
            var response = new JSONObject();
            JSONArray usersArray = SerializeArrayUsers(lstUsers, true);
            response.put("users", usersArray);
            return response;
        }

        /// <summary>
        /// The paged form omits removableFromUserGroup, passes withGuid through, and adds the
        /// PagInfo totals next to the users array.
        /// </summary>
        public JSONObject Serialize(PaginationUsersVO lstUsers, bool withGuid = false)
        {
            var response = new JSONObject();
            JSONArray usersArray = SerializeArrayUsers(lstUsers.UserVO, false, withGuid);
            response.put("users", usersArray);
            response.put("records", lstUsers.PagInfo.TotalRecords);
            response.put("total", lstUsers.PagInfo.TotalPages);
            response.put("page", lstUsers.PagInfo.ActualPage);
            return response;
        }

        /// <summary>
        /// Each log entry becomes a positional array rather than an object, so the order of the six
        /// puts is the column order of a row.
        /// </summary>
        public JSONObject Serialize(AuthLogResult lstLog)
        {
            var json = new JSONObject();
            var jsonRows = new JSONArray();
            var util = new QueryHandler.Util.Util();

            foreach (AuthLogInfo log in lstLog.AuthInfoLog)
            {
                var jsonArray = new JSONArray();
                jsonArray.put(util.FormatDateTime(log.Date));
                jsonArray.put(log.Domain);
                jsonArray.put(log.UserName);
                jsonArray.put(log.IpAddress);
                jsonArray.put(log.AuthLogEventType);
                jsonArray.put(log.AuthLogEventSubType);
                jsonRows.put(jsonArray);
            }

            json.put("rows", jsonRows);
            // records is the count of entries in this result, not a PagInfo total, and page is
            // read from CurrentPage where the other paged overloads use ActualPage.
            json.put("records", lstLog.AuthInfoLog.Count);
            json.put("total", lstLog.PagInfo.TotalPages);
            json.put("page", lstLog.PagInfo.CurrentPage);
            return json;
        }

        /// <summary>
        /// Item1 supplies the account fields and Item2 the authentication fields;
        /// Item1.UserPreferences must be set, as ContactEmail is read from it without a check.
        /// </summary>
        public JSONObject Serialize(System.Tuple<PrireNor.Organization.CUser, PrireNor.Defs.CAuthenticationInfo> authInfo)
        {
            var json = new JSONObject();

            var util = new QueryHandler.Util.Util();

            json.put("UserName", authInfo.Item1.UserName);
            json.put("Enabled", authInfo.Item1.Enabled);
            json.put("Domain", authInfo.Item1.Domain);
            json.put("ContactEmail", authInfo.Item1.UserPreferences.ContactEmail);
            // These two keys are fixed values here and do not depend on either tuple item.
            json.put("expired", true);
            json.put("enableExpireAccount", false);

            json.put("failedLoginAttempts", authInfo.Item2.FailedLoginAttempts);
            json.put("idUser", authInfo.Item2.IdUser);
            json.put("defaultAdminUser", authInfo.Item2.IsDefaultAdminUser);
            json.put("lastChangePasswordDate", util.FormatDateTime(authInfo.Item2.LastChangePassword));
            json.put("lastLogonDate", util.FormatDateTime(authInfo.Item2.LastLogonDate));
            json.put("locked", authInfo.Item2.Locked);
            json.put("password", authInfo.Item2.Password);
            json.put("secretAnswer", authInfo.Item2.SecretAnswer);
            json.put("secretQuestion", authInfo.Item2.SecretQuestion);

            // As in the single CAuthenticationInfo overload, the pending-request keys are added
            // only when a request exists.
            if (authInfo.Item2.UserPendingRequest != null)
            {
                json.put("observation", authInfo.Item2.UserPendingRequest.Observation);
                json.put("requestDate", util.FormatDateTime(authInfo.Item2.UserPendingRequest.RequestDate));
            }

            return json;
        }

        public JSONObject Serialize(EmailAuthenticationData eMailAuthData)
        {
            var json = new JSONObject();
            json.put("eMailTo", eMailAuthData.EMailTo);
            json.put("body", eMailAuthData.Body);
            json.put("subject", eMailAuthData.Subject);
            json.put("secret", eMailAuthData.Password);

            return json;
        }

        /// <summary>
        /// Each user's JSON from the matching Serialize overload is rendered to text and parsed
        /// into a new JSONObject, to which the workflow class id and display name are then added.
        /// </summary>
        public JSONObject Serialize(List<DefaultWFClassUser> defaultUsers)
        {
            var json = new JSONObject();
            var array = new JSONArray();

            foreach (var defaultUser in defaultUsers)
            {
                var userDefault = new JSONObject(Serialize(defaultUser.User).ToString());
                userDefault.put("IdWfClass", defaultUser.WfClass.Id);
                userDefault.put("displayNameWfClass", defaultUser.WfClass.DisplayName);
                array.put(userDefault);
            }

            json.put("defaultUsers", array);

            return json;
        }

        /// <summary>
        /// Each pending request becomes a positional row: user id, full name, user name, domain,
        /// email, formatted request date and message, in that order.
        /// </summary>
        public JSONObject Serialize(RequestInformation pendingRequests)
        {
            var json = new JSONObject();
            var jsonRows = new JSONArray();
            var util = new QueryHandler.Util.Util();

            foreach (var Request in pendingRequests.Observation)
            {
                var jsonArray = new JSONArray();
                jsonArray.put(Request.User.Id);
                jsonArray.put(Request.User.FullName);
                jsonArray.put(Request.User.UserName);
                jsonArray.put(Request.User.Domain);
                jsonArray.put(Request.User.Email);
                jsonArray.put(util.FormatDateTime(Request.RequestDate));
                jsonArray.put(Request.RequestMessage);
                jsonRows.put(jsonArray);
            }

            json.put("rows", jsonRows);
            json.put("records", pendingRequests.PagInfo.TotalRecords);
            json.put("total", pendingRequests.PagInfo.TotalPages);
            json.put("page", pendingRequests.PagInfo.ActualPage);

            return json;
        }

        /// <summary>
        /// Keeps the column order of HeaderList, each column giving {displayName, fieldValue}.
        /// </summary>
        private JSONArray Headers(List<UserLogColumns> HeaderList)
        {
            JSONArray lst = new JSONArray();

            foreach (UserLogColumns c in HeaderList)
            {
                var jsonColumn = new JSONObject();
                jsonColumn.put("displayName", c.DisplayName);
                jsonColumn.put("fieldValue", c.FieldValue);
                lst.put(jsonColumn);
            }

            return lst;
        }

        /// <summary>
        /// Unlike the single-user profile, optional string fields are left out when null or empty,
        /// so a row may lack user, userName, domain, delegateUserName, email, area, position names
        /// or userPicture; idUser, guidUser, idDelegateUser, enableExpireAccount, enabled,
        /// enabledForAssignation and roles are always written.
        /// </summary>
        private JSONArray SerializeArrayUsers(List<UserVO> lstUsers, bool includeRemovableProperty, bool withGuid = false)
        {
            JSONArray usersArray = new JSONArray();

            foreach (UserVO user in lstUsers)
            {
                JSONObject userjson = new JSONObject();
                if (withGuid)
                {
                    userjson.put("idUser", PrirenorIdUtil.GetUser(user.IdUser).ToString());
                }
                else
                {
                    userjson.put("idUser", user.IdUser);
                }
                userjson.put("guidUser", user.GuidUser.ToString());

                if (!string.IsNullOrEmpty(user.User))
                {
                    userjson.put("user", user.User);
                }

                if (!string.IsNullOrEmpty(user.UserName))
                {
                    userjson.put("userName", user.UserName);
                }

                if (!string.IsNullOrEmpty(user.Domain))
                {
                    userjson.put("domain", user.Domain);
                }

                if (!string.IsNullOrEmpty(user.DelegateUserName))
                {
                    userjson.put("delegateUserName", user.DelegateUserName);
                }

                userjson.put("idDelegateUser", user.IdDelegateUser);

                // The expiry flag is looked up once per user through the authentication service,
                // even when the domain was left out of the row for being empty.
                userjson.put("enableExpireAccount", IsExpirePassEnable(user.Domain));

                if (!string.IsNullOrEmpty(user.Email))
                {
                    userjson.put("email", user.Email);
                }

                userjson.put("enabled", user.Enabled);
                userjson.put("enabledForAssignation", user.EnabledForAssignation);

                if (!string.IsNullOrEmpty(user.Area))
                {
                    userjson.put("area", user.Area);
                }

                // Roles are put directly as the user's list, not flattened through GetElements as
                // in the profile overload.
                userjson.put("roles", user.Roles);
                if (!string.IsNullOrEmpty(user.PositionName))
                {
                    userjson.put("positionName", user.PositionName);
                }

                if (!string.IsNullOrEmpty(user.PositionDisplayName))
                {
                    userjson.put("positionDisplayName", user.PositionDisplayName);
                }

                // Only the unpaged list overload passes true, so only its rows carry
                // removableFromUserGroup.
                if (includeRemovableProperty)
                {
                    userjson.put("removableFromUserGroup", user.RemovableFromUserGroup);
                }

                if (!string.IsNullOrEmpty(user.UserPicture))
                {
                    userjson.put("userPicture", user.UserPicture);
                }

                usersArray.put(userjson);
            }

            return usersArray;
        }

        /// <summary>
        /// Produces {title: [{id, displayName}, ...]}; an empty list gives an empty array under the
        /// title.
        /// </summary>
        public JSONObject Serialize(string title, List<KeyValueVO> lstGroups)
        {
            JSONObject response = new JSONObject();
            var groups = new JSONArray();
            foreach (KeyValueVO group in lstGroups)
            {
                JSONObject json = new JSONObject();
                json.put("id", group.Id);
                json.put("displayName", group.DisplayName);
                groups.put(json);
            }

            response.put(title, groups);
            return response;
        }

        /// <summary>
        /// Gives the same shape as the KeyValueVO overload, chaining put because each call returns
        /// the object it was called on.
        /// </summary>
        public JSONObject Serialize(string title, List<KeyValueGuid> lstGroups)
        {
            var groups = new JSONArray();
            foreach (KeyValueGuid group in lstGroups)
            {
                groups.put(new JSONObject().put("id", group.Id).put("displayName", group.DisplayName));
            }
            return new JSONObject().put(title, groups);
        }

        /// <summary>
        /// Resolves the authentication service from the global locator on every call and negates
        /// its forced-password-change check for the given domain.
        /// </summary>
        private bool IsExpirePassEnable(string domain)
        {
            IAuthenticationService authenticationService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service;

            return !authenticationService.IsForcePasswordChangeEnabled(domain);
        }
    }
}
