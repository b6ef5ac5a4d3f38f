/*
 * Turns user business objects, user groups, authentication-log entries, user-admin log tables and
 * stakeholder entities into value objects, localized DataTables and JSON arrays for REST handlers.
 * The class keeps no fields, so each method works only on its arguments and on the resource
 * manager, entity manager and user DA it calls. The admin-log methods are tied together by the
 * UserLogColumns list. It is built from a table's schema without idType and idKey. UserLogs then
 * uses it to choose which cells to rewrite, and DataTableToJsonArray uses it to pick and order the
 * values of each JSON row. The paging methods copy the rows a PaginationInfo selects, by position,
 * into new collections.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.Metadata.Organization;
using PrireNor.UI.WFBase;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using KeyValueGuid = PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject.KeyValueGuid;
using UserVO = PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject.UserVO;
using UserLogColumns = PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject.UserLogColumns;
using Prirenor.UtilCommon.JSON;
using Prirenor.Interfaces.AuthLog;
using PaginationInfo = PrireNor.Web.Services.Rest.Base.ValueObject.PaginationInfo;
using PrireNor.UI;

namespace PrireNor.Web.Services.Rest.UserHandler.Util
{
    public class HandlerVOAssembler
    {
        /// <summary>
        /// Copies the full profile into a UserVO, taking skills, organizations, positions,
        /// properties and full name from the credential. It then records the user's activity
        /// through the user DA, so every call to this overload has that side effect. The VO is
        /// built first, but if the DA call throws, the caller gets the exception instead of the VO.
        /// </summary>
        public UserVO GetCurrentUser(PrireNor.BL.User.CUser oUser)
        {
            var result = new UserVO(
                   oUser.idUser,
                   oUser.guiUser,
                   oUser.sSAMAccount,
                   oUser.Domain,
                   oUser.Username,
                   oUser.IdDelegate,
                   oUser.DelegateName,
                   oUser.sArea,
                   oUser.sPositionName,
                   oUser.sPositionDisplayName,
                   oUser.Roles,
                   oUser.Credential.alSkills,
                   oUser.Credential.alOrganizations,
                   oUser.Credential.alPositions,
                   oUser.Credential.UserProperties,
                   oUser.Credential.FullName,
                   oUser.OfflineForms);

            var userDA = new PrireNor.Organization.DA.CUserManagerDA();
            userDA.RegisterUserActivity(oUser.idUser, oUser.Username, oUser.Domain, oUser.Credential.FullName);

            return result;
        }

        /// <summary>
        /// Builds a light UserVO with only id, guid, full name, domain and user name. GetUserList
        /// starts from this and adds the email and enabled flags itself.
        /// </summary>
        public UserVO GetCurrentUser(PrireNor.Organization.CUser oUser)
        {
            return new UserVO(oUser.Id, oUser.UserGuid, oUser.FullName, oUser.Domain, oUser.UserName);
        }

        /// <summary>
        /// Creates a UserVO object from a CUser object with email incluede
        /// </summary>
        /// <param name="oUser">The CUser object</param>
        /// <returns>The object with email property</returns>
        public UserVO GetCurrentUserWithEmail(PrireNor.Organization.CUser oUser)
        {
            return new UserVO(oUser.Id, oUser.UserGuid, oUser.FullName, oUser.Domain, oUser.UserName, oUser.Email);
        }

        /// <summary>
        /// Creates a UserVO object from a CUser object with email include and validate if can be removed fron an user group.
        /// </summary>
        /// <param name="oUser">oUser The CUser object</param>
        /// <param name="removableFromUserGroup">removableFromUserGroup True when is removable from user group</param>
        /// <returns>The object with email property and removable from user group indicator</returns>
        public UserVO GetCurrentUserWithEmail(PrireNor.Organization.CUser oUser, bool removableFromUserGroup)
        {
            return new UserVO(oUser.Id, oUser.UserGuid, oUser.FullName, oUser.Domain, oUser.UserName, oUser.Email, removableFromUserGroup);
        }

        /// <summary>
        /// Creates a UserVO object from a CUser object and validate if can be removed from an user group.
        /// </summary>
        /// <param name="oUser">oUser The CUser object</param>
        /// <param name="removableFromUserGroup">removableFromUserGroup True when is removable from user group</param>
        /// <returns>The object with removable from user group indicator</returns>
        public UserVO GetCurrentUser(PrireNor.Organization.CUser oUser, bool removableFromUserGroup)
        {
            return new UserVO(oUser.Id, oUser.UserGuid, oUser.FullName, oUser.Domain, oUser.UserName, removableFromUserGroup);
        }

        /// <summary>
        /// Same mapping as the first CUser overload, except that the delegate id and name come from
        /// delegateUser rather than oUser. This overload registers no user activity.
        /// </summary>
        public UserVO GetCurrentUser(PrireNor.BL.User.CUser oUser, PrireNor.Organization.CUser delegateUser)
        {
            var result = new UserVO(
                   oUser.idUser,
                   oUser.guiUser,
                   oUser.sSAMAccount,
                   oUser.Domain,
                   oUser.Username,
                   delegateUser.Id,
                   delegateUser.FullName,
                   oUser.sArea,
                   oUser.sPositionName,
                   oUser.sPositionDisplayName,
                   oUser.Roles,
                   oUser.Credential.alSkills,
                   oUser.Credential.alOrganizations,
                   oUser.Credential.alPositions,
                   oUser.Credential.UserProperties,
                   oUser.Credential.FullName,
                   oUser.OfflineForms);

            return result;
        }

        /// <summary>
        /// Returns only the page chosen by pagInfo. The loop runs while hasRecords(i) is true for
        /// page position i, and currentIndex(i) gives the index into allUsers to read. Elements
        /// must be Organization.CUser, or the cast throws.
        /// </summary>
        public List<UserVO> GetUserListPag(ArrayList allUsers, PaginationInfo pagInfo)
        {
            var result = new List<UserVO>();
            for (int i = 0; pagInfo.hasRecords(i); i++)
            {
                var user = (PrireNor.Organization.CUser)allUsers[pagInfo.currentIndex(i)];
                // Delegate and position fields are set explicitly to -1 and empty strings rather
                // than left at their defaults.
                var oUserVO = new UserVO
                {
                    IdUser = user.Id,
                    GuidUser = user.UserGuid,
                    UserName = user.UserName,
                    Domain = user.Domain,
                    User = user.FullName,
                    Email = user.Email,
                    EnabledForAssignation = user.EnabledForAssignation,
                    Enabled = user.Enabled,
                    IdDelegateUser = -1,
                    DelegateUserName = string.Empty,
                    Area = string.Empty,
                    PositionName = string.Empty,
                    PositionDisplayName = string.Empty
                };
                result.Add(oUserVO);
            }
            return result;
        }

        /// <summary>
        /// Maps every element of allUsers with no paging. foreach casts each element to
        /// Organization.CUser, so any other element type throws InvalidCastException. The
        /// five-argument GetCurrentUser leaves out email and the enabled flags, which the following
        /// lines add.
        /// </summary>
        public List<UserVO> GetUserList(ArrayList allUsers)
        {
            var result = new List<UserVO>();
            foreach (PrireNor.Organization.CUser user in allUsers)
            {
                var oUserVO = this.GetCurrentUser(user);
                oUserVO.Email = user.Email;
                oUserVO.Enabled = user.Enabled;
                oUserVO.EnabledForAssignation = user.EnabledForAssignation;

                result.Add(oUserVO);
            }
            return result;
        }

        /// <summary>
        /// Each group becomes a pair, in list order. Its key is the group's metadata Id as text and
        /// its value is the display name. The cast to MetadataObjectAdapter is what gives access to
        /// Id.
        /// </summary>
        public List<KeyValueGuid> GetGroups(ArrayList userGroups)
        {
            var result = new List<KeyValueGuid>();
            foreach (UserGroup oUser in userGroups)
            {
                result.Add(new KeyValueGuid(((Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter)oUser).Id.Value.ToString(), oUser.DisplayName));
            }
            return result;
        }

        /// <summary>
        /// Overwrites the event type and subtype names on the AuthLogInfo objects themselves, so
        /// the caller's entries change too. The returned list is new but holds the same objects.
        /// The List constructor enumerates the lazy Select at once, so the updates happen during
        /// this call.
        /// </summary>
        public List<AuthLogInfo> LocalizeAuthLogEventNames(List<AuthLogInfo> authLogInfoList)
        {
            return new List<AuthLogInfo>(authLogInfoList.Select(x =>
            {
                x.AuthLogEventType = HandlerVOAssembler.LocalizeLogEventType(x.IdAuthLogEventType, "AuthEventType", typeof(AuthenticationLogEventType));
                x.AuthLogEventSubType = HandlerVOAssembler.LocalizeLogEventType(x.IdAuthLogEventSubType, "AuthEventSubtype", typeof(AuthenticationLogEventSubType));
                return x;
            }));
        }

        /// <summary>
        /// Builds a resource key from the prefix and the enum member name of the value. For
        /// example, prefix AuthEventType and a value whose member is named N give AuthEventType_N.
        /// A null value returns an empty string without a lookup. If the number matches no member,
        /// Enum.GetName returns null and the key ends with just the underscore.
        /// </summary>
        private static string LocalizeLogEventType(int? logEventType, string localizationStringId, Type logEventEnum)
        {
            if (logEventType != null)
            {
                return CResourceManager.RM.GetString($"{localizationStringId}_{Enum.GetName(logEventEnum, logEventType)}");
            }

            return string.Empty;
        }

        /// <summary>
        ///  Generates a list of default assignee to impersonate 
        /// </summary>
        /// <param name="dt">datatable in bibd of GetDefaultAssigneeUser</param>
        /// <returns></returns>
        public List<UserVO> GetDefaultAssigneeUser(DataTable dt)
        {
            // The result has one UserVO per row of dt, in row order.
            var result = new List<UserVO>();
            foreach (DataRow dr in dt.Rows)
            {
                var user = new UserVO();
                result.Add(user);
            }
            return result;
        }

        #region User Admin


        /// <summary>
        /// method to get user log columns
        /// </summary>        
        /// <param name="dt"></param>        
        public List<UserLogColumns> UserLogColumns(DataTable dt)
        {
            // Adds one entry per column, in table order, except idType and idKey. DataType stores
            // the CLR type name, such as DateTime, which UserLogs and DataTableToJsonArray compare
            // with typeof(DateTime).Name.
            var result = new List<UserLogColumns>();

            foreach (DataColumn dr in dt.Columns)
            {
                if (isColumnEnabled(dr.ColumnName))
                {
                    var userLogColumns =
                            new UserLogColumns
                            {
                                DisplayName = GetColumnHeader(dr.ColumnName),
                                FieldValue = dr.ColumnName,
                                DataType = dr.DataType.Name
                            };

                    result.Add(userLogColumns);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an empty table with the columns of dt minus idType and idKey. Each kept column
        /// copies its type, expression and mapping; no rows are copied.
        /// </summary>
        public DataTable UserLogColumnsTable(DataTable dt)
        {
            var result = new DataTable();
            foreach (DataColumn dr in dt.Columns)
            {
                if (isColumnEnabled(dr.ColumnName))
                {
                    result.Columns.Add(new DataColumn(dr.ColumnName, dr.DataType, dr.Expression, dr.ColumnMapping));
                }
            }

            return result;
        }

        /// <summary>
        /// Method to get user logs
        /// </summary>        
        /// <param name="dt"></param>        
        public DataTable UserLogs(int idUser, DataTable dt, List<UserLogColumns> columns)
        {
            // Clone gives the same schema with no rows, and each processed row is imported into it
            // at the end.
            var result = dt.Clone();

            // Loads the WFUSER entity of the given user once. Its attribute and fact metadata then
            // resolve the idKey of every row.
            var oEntity = PrireNor.EntityManager.CEntityManager.GetEntity("WFUSER", idUser);

            foreach (DataRow dr in dt.Rows)
            {
                object sValue = null;
                var drRow = dr;
                var sItemValue = drRow["itemValue"].ToString();
                // An idType of "2" sends the row down the FactsID path, and any other value takes
                // the AttributesID path. In both paths idKey picks the fact or attribute.
                var isChecked = drRow["idType"].ToString() == "2";
                var idKey = Convert.ToInt32(drRow["idKey"]);
                long itemKey;

                // For attribute rows that point to a related entity, an itemValue that parses as
                // an integer is looked up in that entity. The lookup reads the entity's display
                // attribute. Example: itemValue "42" queries with the filter SurrogateKey=42, and
                // if exactly one row returns, that row's display value is used. Any exception in
                // this branch is caught and the raw itemValue is kept.
                if (!isChecked)
                {
                    int idAttributeID = Convert.ToInt32(drRow["idKey"]);
                    try
                    {
                        if (oEntity.AttributesID[idAttributeID] != null)
                        {
                            if (oEntity.AttributesID[idAttributeID].RelatedEntity != null)
                            {
                                // With invariant culture and NumberStyles.Integer, text holding
                                // group separators or decimals fails to parse. That leaves sValue
                                // null.
                                if (sItemValue.Length > 0 && long.TryParse(sItemValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out itemKey))
                                {
                                    var relatedEntity = oEntity.AttributesID[idAttributeID].RelatedEntity;
                                    var dtRelatedAttribute = relatedEntity.GetDataTable(relatedEntity.DisplayAttrib, "", "", "", relatedEntity.SurrogateKey + "=" + itemKey.ToString(CultureInfo.InvariantCulture));

                                    // Zero or several matches leave sValue null, so the original
                                    // value stays.
                                    if (dtRelatedAttribute.Rows.Count == 1)
                                    {
                                        sValue = dtRelatedAttribute.Rows[0][relatedEntity.DisplayAttrib];
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // Fact rows look up the fact's right entity, and only when it has a display
                    // attribute. Unlike the attribute branch, this lookup is not inside a try, so
                    // failures reach the caller.
                    if (oEntity.FactsID[idKey] != null)
                    {
                        var oRightEntity = oEntity.FactsID[idKey].RightEntity;
                        if (oRightEntity.DisplayAttrib != string.Empty)
                        {
                            if (sItemValue.Length > 0 && long.TryParse(sItemValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out itemKey))
                            {
                                var dtRelatedAttribute = oRightEntity.GetDataTable(oRightEntity.DisplayAttrib, "", "", "", oRightEntity.SurrogateKey + "=" + itemKey.ToString(CultureInfo.InvariantCulture));

                                if (dtRelatedAttribute.Rows.Count == 1)
                                {
                                    sValue = dtRelatedAttribute.Rows[0][oRightEntity.DisplayAttrib];
                                }
                            }
                        }
                    }
                }

                // Only columns that exist in dt are touched. Values are written back into the
                // source row, so dt itself changes as well as the returned copy.
                foreach (UserLogColumns item in columns)
                {
                    if (dt.Columns.Contains(item.FieldValue))
                    {
                        object obj = drRow[item.FieldValue];

                        // itemValue is replaced only when a lookup found exactly one display
                        // value.
                        if (item.FieldValue.Equals("itemValue"))
                        {
                            if (sValue != null)
                            {
                                obj = sValue;
                            }
                        }

                        if (item.FieldValue.Equals("displayName", StringComparison.OrdinalIgnoreCase))
                        {
                            if (isChecked)
                            {
                                // For fact rows, idKey 1, 2 and 3 replace displayName with the
                                // localized label for roles, skills and positions. Other keys keep
                                // the stored name.
                                switch (idKey)
                                {
                                    case 1:
                                        obj = CResourceManager.RM.GetString("UserAdminLogFactRoles");
                                        break;
                                    case 2:
                                        obj = CResourceManager.RM.GetString("UserAdminLogFactSkills");
                                        break;
                                    case 3:
                                        obj = CResourceManager.RM.GetString("UserAdminLogFactPositions");
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }


                        // Dates are turned into invariant-culture text when the column does not
                        // hold DateTime values, so the output does not follow the server culture.
                        if (item.DataType == typeof(DateTime).Name && dt.Columns[item.FieldValue].DataType != typeof(DateTime))
                        {
                            obj = Convert.ToString(obj, CultureInfo.InvariantCulture);
                        }

                        drRow[item.FieldValue] = obj;
                    }
                }

                // ImportRow copies the row, with its rewritten values, into the clone.
                result.ImportRow(drRow);

            }

            return result;
        }

        /// <summary>
        /// Copies only the rows that pagInfo selects, by their index into dt, into an empty clone
        /// of its schema.
        /// </summary>
        public DataTable UserLogs(int idUser, DataTable dt, PaginationInfo pagInfo)
        {
            var dtResult = dt.Clone();

            for (int i = 0; pagInfo.hasRecords(i); i++)
            {
                DataRow row = dt.Rows[pagInfo.currentIndex(i)];
                dtResult.ImportRow(row);
            }

            return dtResult;
        }

        /// <summary>
        /// Column names are compared ignoring case, so IDTYPE or idkey are hidden too.
        /// </summary>
        private bool isColumnEnabled(string sColumnName)
        {
            return !sColumnName.Equals("idType", StringComparison.InvariantCultureIgnoreCase)
                    && !sColumnName.Equals("idKey", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Known names are matched in upper case and mapped to fixed casing before the resource
        /// lookup. So ENTRYDATE and EntryDate both use the key UserAdminHeader_entryDate, while
        /// other names are used as given. Hidden columns return an empty string.
        /// </summary>
        private string GetColumnHeader(string sColumnName)
        {
            var returnValue = "";
            if (isColumnEnabled(sColumnName))
            {
                var sColumnHeader = sColumnName;                
                switch (sColumnName.ToUpper())
                {
                    case "OPTYPE":
                        sColumnHeader = "opType"; break;
                    case "USERADMIN":
                        sColumnHeader = "UserAdmin"; break;
                    case "DISPLAYNAME":
                        sColumnHeader = "displayName"; break;
                    case "ITEMVALUE":
                        sColumnHeader = "itemValue"; break;
                    case "ENTRYDATE":
                        sColumnHeader = "entryDate"; break;

                    default:
                        break;
                }

                returnValue = CResourceManager.RM.GetString("UserAdminHeader_" + sColumnHeader);
            }

            return returnValue;
        }
        #endregion

        public DataTable OrderDataTable(DataTable dt, string orderType, string orderField)
        {
            // Null or empty, or "ASC" in any letter case, sorts ascending. Any other value sorts
            // descending.
            orderType = ((string.IsNullOrEmpty(orderType)) || (orderType.Equals("ASC", StringComparison.OrdinalIgnoreCase))) ? " ASC" : " DESC";
            // An empty table or an empty sort field returns dt unchanged. Otherwise the sort is
            // set on dt's DefaultView, where it stays, and ToTable returns a new sorted table.
            // Example: orderField entryDate with orderType desc gives the sort text "entryDate
            // DESC".
            if ((dt.Rows.Count > 0) && (!string.IsNullOrEmpty(orderField)))
            {
                DataView dv = dt.DefaultView;
                dv.Sort = string.Format("{0} {1}", orderField, orderType);
                dt = dv.ToTable();
            }
            return dt;
        }

        /// <summary>
        /// Each row becomes an object with a single "row" key. It holds the row's values in the
        /// order of columns, not of the table. Every FieldValue must name a column of dt, since the
        /// DataRow indexer throws otherwise. Entries whose DataType is DateTime are written as
        /// invariant-culture text.
        /// </summary>
        public JSONArray DataTableToJsonArray(DataTable dt, List<UserLogColumns> columns)
        {
            var result = new JSONArray();

            foreach (DataRow dr in dt.Rows)
            {
                var jsonObject = new JSONObject();
                var jsonArray = new JSONArray();

                foreach (UserLogColumns item in columns)
                {
                    object obj = dr[item.FieldValue];

                    if (item.DataType == typeof(DateTime).Name)
                    {
                        obj = Convert.ToString(obj, CultureInfo.InvariantCulture);
                    }
                    jsonArray.put(obj);
                }
                jsonObject.put("row", jsonArray);
                result.Add(jsonObject);
            }

            return result;
        }

        /// <summary>
        /// A null array gives null, and an empty array gives an empty string.
        /// </summary>
        public string GetPhotoAsString(byte[] fileBytes)
        {
            string photoData = null;
            if (fileBytes != null)
            {
                //Encode to base64
                photoData = Convert.ToBase64String(fileBytes);
            }
            return photoData;
        }

        /// <summary>
        /// Copies the id, name and guid of each associated entity, in input order. The display name
        /// comes from the resource catalog for the given culture, with the stored DisplayName
        /// passed as the last argument.
        /// </summary>
        public List<Model.ValueObject.StakeholderAssociatedUser> GetStakeholderAssociatedUser(IEnumerable<Defs.EntityManager.Entities.StakeholderAssociatedUser> stakeholderAssociated, Defs.AppDomains.Interfaces.IResourceCatalog resourceCatalog, CultureInfo cultureInfo)
        {

            var result = new List<Model.ValueObject.StakeholderAssociatedUser>();
            foreach (var item in stakeholderAssociated)
            {
                var stakeholderAssociatedVO = new Model.ValueObject.StakeholderAssociatedUser();
                stakeholderAssociatedVO.IdEntity = item.IdEntity;
                stakeholderAssociatedVO.EntityName = item.EntityName;
                stakeholderAssociatedVO.GuidEntity = item.GuidEntity;
                stakeholderAssociatedVO.EntityDisplayName = resourceCatalog.GetStringMetadata(item.GuidEntity, "DisplayName", cultureInfo, item.DisplayName);
                result.Add(stakeholderAssociatedVO);
            }
            return result;
        }
    }
}
