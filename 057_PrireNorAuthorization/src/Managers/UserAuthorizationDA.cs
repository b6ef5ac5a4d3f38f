/*
 * Builds per-user authorization snapshots from database queries for organizations, stakeholders
 * and roles, plus group membership from the injected user-group manager. The methods that take a
 * Dictionary<int, UserAuthorizationInfo> keyed by user id add to that same instance and return it,
 * so one dictionary can be passed through several calls. Each query row either appends an
 * AuthorizationInfo to an existing user's list or creates the user with GetAuhtorizationData,
 * which starts all four lists empty. GetUsersGroupsFromCatalog only touches users already present,
 * so it adds groups only after a database method has filled the dictionary. Each query opens its
 * own provider inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using Prirenor.Organization;
using PrireNor.Authorization.Model;

namespace PrireNor.Authorization.Managers
{
	/// <summary>
	/// Registered with a transient lifetime, so each resolution builds a new instance; the only
	/// state it holds is the two injected managers.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	public class UserAuthorizationDA : IUserAuthorizationData
	{
		#region Private
		private const int ENTITYTYPE_STAKEHOLDER = 4;
		private const int AUTH_EVENT_TYPE = 1;
		private readonly IUserGroupManager _userGroupManager;
		private readonly IMetadataManager _metadataManager;
		#endregion Private

		#region Public
		public UserAuthorizationDA(IMetadataManager metadataManager, IUserGroupManager userGroupManager)
		{
			_userGroupManager = userGroupManager;
			_metadataManager = metadataManager;
		}

		/// <summary>
		/// Projects each dictionary entry to a guid and display name pair; an empty dictionary
		/// gives an empty list, and a null key makes group.Key.Value throw
		/// InvalidOperationException.
		/// </summary>
		public List<AuthorizationInfo> GetAllGroups(Dictionary<Guid?, UserGroup> userGroups)
		{
			var groupsInfo = new List<AuthorizationInfo>();

			foreach (var group in userGroups)
			{
				groupsInfo.Add(new AuthorizationInfo
				{
					GuidAuthorization = group.Key.Value,
					DisplayName = group.Value.DisplayName
				});
			}

			return groupsInfo;
		}

		public List<AuthorizationInfo> GetAllRolesFromDatabase()
		{
			var result = new List<AuthorizationInfo>();

			using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				var sqlCommand = @"
			SELECT roledisplayname, 
				   guidrole 
			FROM   role ";

				// The table name passed to RunQuery is the same string used to read the table back
				// from Tables.
				var rowsList = provider.RunQuery(sqlCommand, "SELECT_ALL_ROLES").Tables["SELECT_ALL_ROLES"].Rows;

				foreach (DataRow row in rowsList)
				{
					result.Add(new AuthorizationInfo
						{
							GuidAuthorization = new Guid(row["guidRole"].ToString()),
							DisplayName = Convert.ToString(row["roleDisplayName"])
						});
				}
			}
			return result;
		}

		public List<AuthorizationInfo> GetAllStakeholdersFromDatabase()
		{
			var result = new List<AuthorizationInfo>();
			using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				var sqlCommand = @"
			SELECT entdisplayname, 
				   guident 
			FROM   entity 
			WHERE  enttype = @enttype ";

				provider.AddParameter("@enttype", EDataType.Int, 0, ENTITYTYPE_STAKEHOLDER);
				var rowsList = provider.RunQuery(sqlCommand, "SELECT_ALL_STAKEHOLDERS").Tables["SELECT_ALL_STAKEHOLDERS"].Rows;

				foreach (DataRow row in rowsList)
				{
					result.Add(new AuthorizationInfo
					{
						GuidAuthorization = new Guid(row["guidEnt"].ToString()),
						DisplayName = Convert.ToString(row["entDisplayName"])
					});
				}
			}
			return result;
		}

		/// <summary>
		/// For each group, asks the manager for the ids of its included users and appends that
		/// group to each one found in users; ids not already in the dictionary are skipped, and a
		/// user in three groups gets three entries.
		/// </summary>
		public Dictionary<int, UserAuthorizationInfo> GetUsersGroupsFromCatalog(Dictionary<int, UserAuthorizationInfo> users, Dictionary<Guid?, UserGroup> userGroups)
		{
			foreach (var group in userGroups)
			{
				var userIncluded = _userGroupManager.GetIncludedUsers(group.Key.Value);

				foreach (var wfuser in userIncluded)
				{
					if (users.ContainsKey(wfuser))
						users[wfuser].UserGroups.Add(new AuthorizationInfo
							{
								GuidAuthorization = group.Key.Value,
								DisplayName = group.Value.DisplayName
							});
				}
			}
			return users;
		}

		/// <summary>
		/// The LEFT JOINs on userorg and org keep users without any organization: they come back as
		/// one row whose organization columns are NULL, which becomes an organization entry with an
		/// empty display name.
		/// </summary>
		public Dictionary<int, UserAuthorizationInfo> GetAllUsersOrganizationFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enableUser = true)
		{
			// result is the caller's dictionary, not a copy, so the caller's instance is filled in
			// place and returned.
			var result = users;

			using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				const string sqlCommand = @"
				SELECT    w.guiduser, 
						  w.iduser, 
						  w.domain, 
						  w.username, 
						  w.enabled, 
						  area.areadescription, 
						  userboss.domain        domainboss, 
						  userboss.username      usernameboss, 
						  userdelegated.domain   domaindelegated, 
						  userdelegated.username usernamedelegated, 
						  w.delegateenabled, 
						  w.enabledforassignation, 
						  Max(authlog.alentrydate) lastlogin,
						  us.idorg, 
						  e.orgname, 
						  e.guidorganization 
				FROM      wfuser w 
				LEFT JOIN userorg us 
				ON        us.iduser = w.iduser 
				LEFT JOIN org e 
				ON        e.idorg = us.idorg 
				LEFT JOIN area 
				ON        w.idarea = area.idarea 
				LEFT JOIN wfuser userboss 
				ON        userboss.iduser = w.idbossuser 
				LEFT JOIN wfuser userdelegated 
				ON        userdelegated.iduser = w.iddelegate 
				LEFT JOIN authlog 
				ON        authlog.iduser = w.iduser 
				AND       authlog.idautheventtype = @authEventType 
				WHERE     w.enabled = @enabled 
				AND       w.guiduser != @guidAnomizatedUser 
				GROUP BY  w.guiduser, 
						  w.iduser, 
						  w.domain, 
						  w.username, 
						  w.enabled, 
						  area.areadescription, 
						  userboss.domain, 
						  userboss.username, 
						  userdelegated.domain, 
						  userdelegated.username , 
						  w.delegateenabled, 
						  w.enabledforassignation, 
						  us.idorg, 
						  e.orgname, 
						  e.guidorganization 
				ORDER BY  w.domain, 
						  w.username";

				provider.AddParameter("@authEventType", EDataType.Int, 0, AUTH_EVENT_TYPE);
				provider.AddParameter("@guidAnomizatedUser", EDataType.Guid, 0, Guid.Empty);
				// Selects only enabled users when enableUser is true (the default) and only
				// disabled users when it is false.
				provider.AddParameter("@enabled", EDataType.Boolean, 0, enableUser);

				var rowsList = provider.RunQuery(sqlCommand, "SELECT_ALLUSERS_ORGANIZATIONS").Tables["SELECT_ALLUSERS_ORGANIZATIONS"].Rows;
				
				foreach (DataRow row in rowsList)
				{
					// GROUP BY includes the organization columns, so a user in two organizations
					// returns two rows. The first row creates the entry and the second appends to
					// it, which leaves Organizations with 2 items.
					var idUser = Convert.ToInt32(row["idUser"].ToString());

					if (result.ContainsKey(idUser))
					{
						// A user already in the dictionary, for example from an earlier roles
						// query, gets the organization appended, and its profile fields keep the
						// values from that first read.
						result[idUser].Organizations.Add(GetAuthorizationToOrganization(row));
						continue;
					}

					var userAuthorizationInfo = GetAuhtorizationData(row);
					userAuthorizationInfo.Organizations.Add(GetAuthorizationToOrganization(row));
					result.Add(idUser, userAuthorizationInfo);
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike the organization query, the inner JOINs on bastakeholderuser and entity drop
		/// users with no stakeholder link, so every appended stakeholder has a guident to parse.
		/// </summary>
		public Dictionary<int, UserAuthorizationInfo> GetUsersStakeholdersFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enableUser = true)
		{
			var result = users;
			using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				const string sqlCommand = @"
				SELECT W.guiduser, 
					   W.iduser, 
					   W.domain, 
					   W.username, 
					   W.enabled, 
					   area.areadescription, 
					   USERBOSS.domain          domainBoss, 
					   USERBOSS.username        userNameBoss, 
					   USERDELEGATED.domain     domainDelegated, 
					   USERDELEGATED.username   userNameDelegated, 
					   W.delegateenabled, 
					   W.enabledforassignation, 
					   Max(authlog.alentrydate) LastLogin, 
					   US.idstakeholder, 
					   E.entdisplayname, 
					   E.guident 
				FROM   wfuser W 
					   JOIN bastakeholderuser US 
						 ON US.iduser = W.iduser 
					   JOIN entity E 
						 ON E.ident = US.ident 
					   LEFT JOIN area 
							  ON W.idarea = area.idarea 
					   LEFT JOIN wfuser USERBOSS 
							  ON USERBOSS.iduser = W.idbossuser 
					   LEFT JOIN wfuser USERDELEGATED 
							  ON USERDELEGATED.iduser = W.iddelegate 
					   LEFT JOIN authlog 
							  ON authlog.iduser = W.iduser 
								 AND authlog.idautheventtype = @authEventType 
				WHERE  W.enabled = @enabled 
					   AND W.guiduser != @guidAnomizatedUser 
				GROUP  BY W.guiduser, 
						  W.iduser, 
						  W.domain, 
						  W.username, 
						  W.enabled, 
						  area.areadescription, 
						  USERBOSS.domain, 
						  USERBOSS.username, 
						  USERDELEGATED.domain, 
						  USERDELEGATED.username, 
						  W.delegateenabled, 
						  W.enabledforassignation, 
						  US.idstakeholder, 
						  E.entdisplayname, 
						  E.guident 
				ORDER  BY W.domain, 
						  W.username ";

				provider.AddParameter("@authEventType", EDataType.Int, 0, AUTH_EVENT_TYPE);
				provider.AddParameter("@guidAnomizatedUser", EDataType.Guid, 0, Guid.Empty);
				provider.AddParameter("@enabled", EDataType.Boolean, 0, enableUser);

				var rowsList = provider.RunQuery(sqlCommand, "SELECT_STAKEHOLDERS").Tables["SELECT_STAKEHOLDERS"].Rows;

				foreach (DataRow row in rowsList)
				{
					var idUser = Convert.ToInt32(row["idUser"].ToString());

					// Same merge rule as the organization loop: an existing user gains one
					// stakeholder per row, and a new user is created from the first of its rows.
					if (result.ContainsKey(idUser))
					{
						result[idUser].Stakeholders.Add(GetAuthorizationToStakeholder(row));
						continue;
					}

					var userAuthorizationInfo = GetAuhtorizationData(row);
					userAuthorizationInfo.Stakeholders.Add(GetAuthorizationToStakeholder(row));
					result.Add(idUser, userAuthorizationInfo);
				}
			}
			return result;
		}

		/// <summary>
		/// The inner JOINs on userrole and role return only users with at least one role, one row
		/// per user and role pair, ordered by domain and user name.
		/// </summary>
		public Dictionary<int, UserAuthorizationInfo> GetUsersAndRolesFromDataBase(Dictionary<int, UserAuthorizationInfo> users, bool enableUser = true)
		{
			var result = users;
			using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
			{
				const string sqlCommand = @"
				SELECT    w.guiduser, 
						  w.iduser, 
						  w.domain, 
						  w.username, 
						  w.enabled,
						  area.areadescription,
						  userboss.domain        domainboss, 
						  userboss.username      usernameboss, 
						  userdelegated.domain   domaindelegated, 
						  userdelegated.username usernamedelegated, 
						  w.delegateenabled, 
						  w.enabledforassignation, 
						  Max(authlog.alentrydate) lastlogin, 
						  r.roledisplayname, 
						  r.guidrole
				FROM      wfuser W 
				JOIN      userrole UR 
				ON        ur.iduser = w.iduser 
				JOIN      role R 
				ON        r.idrole = ur.idrole 
				LEFT JOIN area 
				ON        w.idarea = area.idarea 
				LEFT JOIN wfuser USERBOSS 
				ON        userboss.iduser = w.idbossuser 
				LEFT JOIN wfuser USERDELEGATED 
				ON        userdelegated.iduser = w.iddelegate 
				LEFT JOIN authlog 
				ON        authlog.iduser = w.iduser 
				AND       authlog.idautheventtype = @authEventType 
				WHERE     w.enabled = @enabled 
				AND       w.guiduser != @guidAnomizatedUser 
				GROUP BY  w.guiduser, 
						  w.iduser, 
						  w.domain, 
						  w.username, 
						  w.enabled, 
						  area.areadescription, 
						  userboss.domain, 
						  userboss.username, 
						  userdelegated.domain, 
						  userdelegated.username, 
						  w.delegateenabled, 
						  w.enabledforassignation, 
						  r.roledisplayname, 
						  r.guidrole 
				ORDER BY  w.domain, 
						  w.username";

				provider.AddParameter("@authEventType", EDataType.Int, 0, AUTH_EVENT_TYPE);
				provider.AddParameter("@guidAnomizatedUser", EDataType.Guid, 0, Guid.Empty);
				provider.AddParameter("@enabled", EDataType.Boolean, 0, enableUser);

				var rowsList = provider.RunQuery(sqlCommand, "SELECT_ROLES").Tables["SELECT_ROLES"].Rows;

				foreach (DataRow row in rowsList)
				{
					// Converts the column value directly instead of through ToString as the other
					// two queries do; for an integer column both give the same id.
					var idUser = Convert.ToInt32(row["idUser"]);

					if (result.ContainsKey(idUser))
					{
						// users and result are the same instance, so adding through either name
						// updates the returned dictionary.
						users[idUser].Roles.Add(GetAuthorizationInfoToRol(row));
					}
					else
					{
						var authorizationInfo = GetAuhtorizationData(row);
						authorizationInfo.Roles.Add(GetAuthorizationInfoToRol(row));
						result.Add(idUser,authorizationInfo);
					}
				}
			}
			return result;
		} 
		#endregion Public

		#region Override
		/// <summary>
		/// Needed because the organization query uses LEFT JOINs: a user with no organization has a
		/// NULL guidOrganization, and skipping the parse leaves GuidAuthorization unset instead of
		/// throwing.
		/// </summary>
		private static AuthorizationInfo GetAuthorizationToOrganization(DataRow userAuthorizationRow)
		{
			var authorization = new AuthorizationInfo();

			if (userAuthorizationRow["guidOrganization"] != DBNull.Value)
				authorization.GuidAuthorization = new Guid(userAuthorizationRow["guidOrganization"].ToString());

			authorization.DisplayName = Convert.ToString(userAuthorizationRow["orgName"]);

			return authorization;
		}

		/// <summary>
		/// No null guard, since the stakeholder query's inner join to entity supplies the guident
		/// value.
		/// </summary>
		private static AuthorizationInfo GetAuthorizationToStakeholder(DataRow userAuthorizationRow)
		{
			return new AuthorizationInfo
			{
				GuidAuthorization = new Guid(userAuthorizationRow["guidEnt"].ToString()),
				DisplayName = Convert.ToString(userAuthorizationRow["entDisplayName"])
			};
		}

		/// <summary>
		/// An empty guidRole string falls back to new Guid() instead of reaching the Guid string
		/// constructor, which would throw.
		/// </summary>
		private static AuthorizationInfo GetAuthorizationInfoToRol(DataRow userAuthorizationRow)
		{
			var result = new AuthorizationInfo();
			result.GuidAuthorization = !string.IsNullOrEmpty(userAuthorizationRow["guidRole"].ToString())
										   ? new Guid(userAuthorizationRow["guidRole"].ToString())
										   : new Guid();
			result.DisplayName = Convert.ToString(userAuthorizationRow["roleDisplayName"]);
			return result;
		}
			
		/// <summary>
		/// Asks the metadata manager for every object of type T with LoadType.FullLoad and copies
		/// the returned sequence into a new list.
		/// </summary>
		public List<T> GetAllConfiguration<T>() where T : Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter
		{
			var result = new List<T>();
			var configurations = _metadataManager.GetAll<T>(LoadType.FullLoad);
			foreach (var configuration in configurations)
			{
				result.Add(configuration);
			}
			return result;
		}

		/// <summary>
		/// Builds the user profile from whichever of the three user queries produced the row, since
		/// they all share these column aliases; lookups such as "LastLogin" and "userNameBoss"
		/// match the lower-case aliases because column names are matched case-insensitively.
		/// guidUser and idUser must be non-null or construction throws. Each nullable flag defaults
		/// to false. LastLogin becomes DateTime.MinValue when the user has no matching authlog
		/// rows, because MAX over no rows yields NULL. The four lists start empty so callers can
		/// Add to them at once.
		/// </summary>
		private UserAuthorizationInfo GetAuhtorizationData(DataRow userAuthorizationRow)
		{
			return new UserAuthorizationInfo
			{
				GuidUser = new Guid(userAuthorizationRow["guidUser"].ToString()),
				IdUser = Convert.ToInt32(userAuthorizationRow["idUser"]), 
				Domain = Convert.ToString(userAuthorizationRow["domain"]), 
				UserName = Convert.ToString(userAuthorizationRow["userName"]), 
				Enable = userAuthorizationRow["enabled"] != DBNull.Value ? Convert.ToBoolean(userAuthorizationRow["enabled"]) : false, 
				Area = Convert.ToString(userAuthorizationRow["areaDescription"]), 

				//Profile
				DomainBoss = Convert.ToString(userAuthorizationRow["domainBoss"]), 
				UserNameBoss = Convert.ToString(userAuthorizationRow["userNameBoss"]), 
				DomainDelegated = Convert.ToString(userAuthorizationRow["domainDelegated"]), 
				UserNameDelegated = Convert.ToString(userAuthorizationRow["userNameDelegated"]), 
				LastLogin = (userAuthorizationRow["LastLogin"] != DBNull.Value) ? Convert.ToDateTime(userAuthorizationRow["LastLogin"]) : DateTime.MinValue, 
				DelegatedEnable = (userAuthorizationRow["DelegateEnabled"] != DBNull.Value) ? Convert.ToBoolean(userAuthorizationRow["DelegateEnabled"]) : false, 
				EnableForAssignation = (userAuthorizationRow["enabledForAssignation"] != DBNull.Value) ? Convert.ToBoolean(userAuthorizationRow["enabledForAssignation"]) : false,

				Organizations = new List<AuthorizationInfo>(),
				Roles = new List<AuthorizationInfo>(),
				UserGroups = new List<AuthorizationInfo>(),
				Stakeholders = new List<AuthorizationInfo>()
			};
		} 
		#endregion Override
	}
}
