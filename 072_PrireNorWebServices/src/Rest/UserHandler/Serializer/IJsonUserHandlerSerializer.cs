/*
 * Declares Serialize overloads that turn user-handler value objects into JSON, with the overload
 * chosen by argument type. The PictureVO list and ArrayList forms return a JSONArray, and the rest
 * return a JSONObject.
 */
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.Web.Interfaces.Services;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.UtilHandler.Model.ValueObject;
using Prirenor.Interfaces.AuthLog;
using System;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Web.Services.Rest.UserHandler.Serializer
{
    public interface IJsonUserHandlerSerializer
    {
        JSONObject Serialize(UserSettingsVO currentUserSettings);
        /// <summary>
        /// The string-plus-list overloads differ only in list element type, KeyValueVO or
        /// KeyValueGuid, so a call passing null as the list is ambiguous without a cast.
        /// </summary>
        JSONObject Serialize(string title, bool disableDelegateUser);
        JSONObject Serialize(CAuthenticationInfo authInfo);
        JSONObject Serialize(string title, List<KeyValueVO> lstGroups);
        JSONObject Serialize(string title, List<KeyValueGuid> lstGroups);
        JSONObject Serialize(List<UserVO> lstUsers);
        /// <summary>
        /// The withGuid flag defaults to false here, as it does on the UserVO and PictureVO
        /// overloads.
        /// </summary>
        JSONObject Serialize(PaginationUsersVO lstUsers, bool withGuid = false);
        JSONObject Serialize(AuthLogResult lstLog);
        JSONObject Serialize(System.Tuple<CUser, CAuthenticationInfo> authInfo);
        JSONObject Serialize(EmailAuthenticationData eMailAuthData);
        JSONObject Serialize(List<DefaultWFClassUser> defaultUsers);
        JSONObject Serialize(RequestInformation pendingRequests);
        JSONObject Serialize(PaginationUsersLog lstUsers);
        JSONObject Serialize(Dictionary<int, CPosition> result);
        JSONObject Serialize(UserVO oUser, bool withGuid = false);
        JSONArray Serialize(List<PictureVO> users, bool withGuid = false);
        JSONArray Serialize(ArrayList arrayLst);
    }
}
