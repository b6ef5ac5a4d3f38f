/*
 * Holds a signed-in user's identity and organizational context: ids, name, positions, roles,
 * skills, area, location, organizations, time zone and client IP. These sit on top of the user
 * name, password and domain that NetworkCredential keeps. Every public constructor that takes a
 * user's details hands them to one of two private helpers, one for explicit values and one for a
 * CUser. Some properties load on first read and then cache: the user properties, the UI culture,
 * the delegate and the real delegate. The delegator and stakeholder lookups go to a global service
 * locator on every call. Membership checks scan the role, skill and position lists in turn, and
 * custom serialization writes the fields by key name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Web;
using Prirenor.Injection;
using PrireNor.Authentication;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using PrireNor.EntityManager.EntityFacade;
using PrireNor.Organization;
using PrireNor.PAL;
using PrireNor.Resources;
using PrireNor.Organization.UserDelegate;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Authentication.Authenticator.MFA;


namespace PrireNor.Authentication
{
	/// <summary>
	/// Class representing a workstation user credentials
	/// </summary>
	[Serializable] 
	#pragma warning disable CA1710 // Change the name of 'CCredential' to end in the suffix 'EventArgs'. Types that extend 'EventArgs' must have the suffix 'EventArgs'.
	public class CCredential : NetworkCredential, IDisposable, ICredential, ISerializable
	#pragma warning restore CA1710 // Change the name of 'CCredential' to end in the suffix 'EventArgs'. Types that extend 'EventArgs' must have the suffix 'EventArgs'.
	{
		#region Attributes

		/// <summary>
		/// The lowercase domain, password and username fields are snapshots of the base
		/// NetworkCredential values. Only the three name-and-password constructors copy them, and
		/// later changes to Domain, Password or UserName do not reach them. The other constructors
		/// leave these fields at their initial values.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(50)]
		string _domain = string.Empty;
		/// <summary>
		/// Gets the domain or computer associated with the credentials.
		/// </summary>
        /// <value>The domain.</value>
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string domain {
            get {
                return _domain;
            }
            private set {
                _domain = value;
            }
        }
		/// <summary>
		///  represents the unique identifier of the user logged in the system
		/// </summary>
		public int iUserId;

        public Guid userGuid;

        /// <summary>
        /// Expected to hold CRole items. IsInRole and ToString cast each element, so a null list
        /// throws, and so does an element of any other type, with InvalidCastException.
        /// </summary>
        public ArrayList alRoles;
        /// <summary>
        /// Holds CSkill items for IsInSkill and follows the same casting rule as alRoles.
        /// </summary>
        public ArrayList alSkills;

		/// <summary>
		/// identificator of the position the user has assigned
		/// </summary>
		public int iPositionId;

		/// <summary>holds reference to the CCredential's password.</summary>        
		public string password = string.Empty;

		/// <summary>
		/// represents the name of the position
		/// </summary>
		public string sPosName;
		public string sPosDisplayName;

		/// <summary>
		/// represents the name of a user.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(100)]
		public string username = string.Empty;


        /// <summary>
        /// Holds CPosition items. The CUser path treats element 0 as the primary position.
        /// </summary>
        public ArrayList alPositions;

		public string sLocationName;

		/// <summary>
		/// true if the user is enabled
		/// </summary>
		public bool bEnabled;

		public bool bCanViewReportsAdhoc;

		public int iAreaId;
		public string sAreaName;
		public int iLocationId;
		public int iParentLocationId;

		/// <summary>
		/// set this data of the timezone of the user
		/// </summary>
		public int iTimeZoneId;

		public int iIdWorkingTimeSchema;

		/// <summary>
		/// Holds COrganizationVO items. idOrganizationForNewCase and GetOrganizationIds cast each
		/// element.
		/// </summary>
		public ArrayList alOrganizations;

		public int iIdOrganizationNewCase;

		/// <summary>
		/// Stays null until UserProperties is first read. GetObjectData writes whatever is here at
		/// that moment, so a credential whose properties were never read serializes null.
		/// </summary>
		private Hashtable userProperties;

		public Hashtable UserProperties {
			get {
				// Loaded once from the CUser and then cached. Only the CUser constructors set
				// _user, so this read needs a credential built from a CUser and throws
				// NullReferenceException otherwise.
				if (userProperties == null) {
					userProperties = this._user.getUserPropertiesAsHashTable();
				}
				return userProperties;
			}
		}

		#region Properties

		/// <summary>
		/// represents the user id of a user
		/// </summary>
		public int UserId {
			get {
				return iUserId;
			}
		}

		/// <summary>
		/// represents the full name of a user
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(200)]
		public string FullName { get; private set; }

		public ArrayList Roles{
			get {
				return alRoles;
			}
		}

        public ArrayList Skills {
            get {
                return alSkills;
            }
        }

        public ArrayList Positions {
			get {
				return alPositions;
			}
		}

		public int idPosition {
			get {
				return iPositionId;
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(26)]
		public string PosName { get; set; }

		[System.ComponentModel.DataAnnotations.StringLength(40)]
		public string PosDisplayName { get; private set; }

		public bool Enabled {
			get {
				return bEnabled;
			}
		}

        public Guid GuidUser
        {
            get { Guid result = this.userGuid; return result; }
        }

		public int idArea {
			get {
				return iAreaId;
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(26)]
		public string AreaName { get; private set; }

		public int idLocation {
			get {
				return iLocationId;
			}
		}

		public int idParentLocation {
			get {
				return iParentLocationId;
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(26)]
		public string LocationName { get; private set; }

		CultureInfo _currentUiCulture;

		public CultureInfo CurrentUiCulture
		{
            get
            {
                // Cached after the first computation, whether it succeeded or fell back. Later
                // changes to settings, user properties or the request do not change it.
                if (this._currentUiCulture != null) {
                    return this._currentUiCulture;
                }

                const string defaultCultureInfo = "en";
                try
                {
                    var language = "";
                    // The order of priority is the user's numeric language id, then the
                    // GlobalCulture setting, then the first browser language. The _user check
                    // stops UserProperties from loading when there is no CUser.
                    if (this._user != null && this.UserProperties.ContainsKey("language") && !string.IsNullOrEmpty(this.UserProperties["language"].ToString()))
                    {
                        // A non-numeric value makes Convert.ToInt32 throw, which lands in the
                        // catch and gives the en fallback.
                        var languageId = Convert.ToInt32(this.UserProperties["language"].ToString());
                        language = new CLanguageManager().GetLanguage(languageId).CultureName;
                    }
                    else if (!string.IsNullOrEmpty(CSettingsFactory.Settings["GlobalCulture"]))
                    {
                        language = CSettingsFactory.Settings["GlobalCulture"];
                    }
                    else if (HttpContext.Current != null && (HttpContext.Current.Request.UserLanguages != null && HttpContext.Current.Request.UserLanguages.Length > 0))
                    {
                        language = HttpContext.Current.Request.UserLanguages[0];
                    }

                    // If none of the three sources applies, language stays empty and CultureInfo
                    // with an empty name gives the invariant culture, not en. An unknown name
                    // throws CultureNotFoundException, which the catch turns into en.
                    this._currentUiCulture = new CultureInfo(language.Trim());
                }
                catch (Exception)
                {
                    this._currentUiCulture = new CultureInfo(defaultCultureInfo);
				}

				return this._currentUiCulture;
			}
		}

        /// <summary>
		/// The name of the user's time zone
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(100)]
		public virtual string TimeZoneName { get; protected set; }

		/// <summary>
		/// Alias of TimeZoneName, which only the CUser path sets, from the user preferences.
		/// iTimeZoneId is a separate number that only the value-based constructors set.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(120)]
		public string TimeZone {
			get {
				return TimeZoneName;
			}
		}

		public int IdWorkingTimeSchema {
			get {
				return iIdWorkingTimeSchema;
			}
		}

        public ArrayList Organizations
	    {
            get { return alOrganizations; }
	    }

        public int? LanguageId { get; private set; }

		public int idOrganizationForNewCase {
			get {
				// When no organization was set, this adopts the first organization's Id and stores
				// it through the setter. Examples: with no organizations it returns 1 and stores
				// nothing; with organizations 7 and 9 it stores and returns 7; if the first
				// organization's Id is 0 it still returns 1. Setting 0 lets the next read choose
				// again.
				if (this.iIdOrganizationNewCase == 0 && alOrganizations != null && alOrganizations.Count > 0) 
					idOrganizationForNewCase =((COrganizationVO)alOrganizations[0]).Id;

				if (this.iIdOrganizationNewCase == 0) {
					return 1;
				} else {
					return iIdOrganizationNewCase;
				}
			}
			set { 
				iIdOrganizationNewCase = value;
			}
        }

		public int IdDelegate {

			get {
                // Zero means not yet resolved. The first id in the global delegation's
                // DelegatedUsersIds is cached. When that list is empty the field stays 0, so every
                // read queries the delegation manager again.
                if(idDelegate == 0) {
					var idDelegates = GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service.GetDelegationDataForUser(this.iUserId).GlobalDelegation.DelegatedUsersIds;
					if (idDelegates.Count > 0) 
						idDelegate = idDelegates.First();
                }
 
				return idDelegate;
			}
		}

		/// <summary>
		/// -1 marks the value as not yet fetched. Once LastUserInChain is stored it is reused,
		/// unless it was itself -1.
		/// </summary>
		int idRealDelegate = -1;

		public int IdRealDelegate {
			get {
                if(idRealDelegate == -1) {
					idRealDelegate = GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service.GetDelegationDataForUser(this.iUserId).GlobalDelegation.LastUserInChain;
                }
				return idRealDelegate;
			}
		}

        public Hashtable Delegators
        {
            get
            {
                // Rebuilt from the delegation manager on every read. The keys are the users who
                // delegate to this user, and each value is this user's own id. Hashtable.Add
                // throws ArgumentException if the service returns the same user twice.
                var delegators = new Hashtable();
				var userDelegateList = GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service.GetUsersWhoDelegateToUser(iUserId, 0);
                foreach (var userid in userDelegateList)
                {
                    delegators.Add(userid, iUserId);
                }
                return delegators;
            }
        }

		public bool canViewReportsAdhoc {
			get {
				return this.bCanViewReportsAdhoc;
			}
			set {
				this.bCanViewReportsAdhoc = value;
			}
		}

		[System.ComponentModel.DataAnnotations.StringLength(200)]
		public string ClientIP { get; private set; }

		/// <summary>
		/// Separate from ClientIP. ToString and GetObjectData both read ClientIP, which only the
		/// CUser constructors set; GetObjectData stores it under the sClientIP key.
		/// </summary>
		[System.ComponentModel.DataAnnotations.StringLength(120)]
		public string sClientIP = "";

        bool offlineForms = false;
		public bool OfflineForms { 
			get {
				return offlineForms;
			}
		}

        CUser _user;

        /// <summary>
        /// Zero until IdDelegate resolves a delegate.
        /// </summary>
        int idDelegate;
        public bool disposed = false;
        #endregion
		#endregion

		#region Constructors
		/// <summary>
		/// These three constructors pass their arguments to NetworkCredential and then copy its
		/// Domain, Password and UserName into the lowercase fields. The parameterless one copies
		/// empty values.
		/// </summary>
		public CCredential() {
            domain = Domain;
            password = Password;
            username = UserName;
        }
        public CCredential(string userName, string pid) : base(userName, pid){
            domain = Domain;
            password = Password;
            username = UserName;
        }
        public CCredential(string userName, string pid, string domain) : base(userName, pid, domain) {
            this.domain = Domain;
            password = Password;
            username = UserName;
        }
		/// <summary>
		/// The value-based constructors fill in new empty ArrayLists for any positions or
		/// organizations not given, and 0 for the time zone id and working time schema, before
		/// calling the shared helper.
		/// </summary>
		public CCredential(int iUserId, Guid userGuid, string sUserName, string sFullName, int idPosition, string sPosName, string sPosDisplayName, ArrayList alRoles, ArrayList alSkills, int idArea, string sAreaName, int iLocationId, int iParentLocationId, string sLocationName, bool bEnabled) {
			constructor(iUserId,  userGuid,  sUserName,  sFullName,  idPosition,  sPosName,  sPosDisplayName,  alRoles, alSkills,  idArea,  sAreaName,  iLocationId,  iParentLocationId,  sLocationName,  bEnabled, new ArrayList(), new ArrayList(),0,0);
		}
		public CCredential(int iUserId, Guid userGuid, string sUserName, string sFullName, int idPosition, string sPosName, string sPosDisplayName, ArrayList alRoles, ArrayList alSkills, int idArea, string sAreaName, int iLocationId, int iParentLocationId, string sLocationName, bool bEnabled, ArrayList alPositions) {
			constructor(iUserId,  userGuid,  sUserName,  sFullName,  idPosition,  sPosName,  sPosDisplayName,  alRoles, alSkills,  idArea,  sAreaName,  iLocationId,  iParentLocationId,  sLocationName,  bEnabled,  alPositions,new ArrayList(),0,0);
		}
		public CCredential(int iUserId, Guid userGuid, string sUserName, string sFullName, int idPosition, string sPosName, string sPosDisplayName, ArrayList alRoles, ArrayList alSkills, int idArea, string sAreaName, int iLocationId, int iParentLocationId, string sLocationName, bool bEnabled, ArrayList alPositions, ArrayList alOrganizations) {
			constructor(iUserId, userGuid, sUserName, sFullName, idPosition, sPosName, sPosDisplayName, alRoles, alSkills, idArea, sAreaName, iLocationId, iParentLocationId, sLocationName, bEnabled, alPositions, alOrganizations, 0, 0);
		}
        public CCredential(int iUserId, Guid userGuid, string sUserName, string sFullName, int idPosition, string sPosName, string sPosDisplayName, ArrayList alRoles, ArrayList alSkills, int idArea, string sAreaName, int iLocationId, int iParentLocationId, string sLocationName, bool bEnabled, ArrayList alPositions, ArrayList alOrganizations, int iTimeZoneId, int iIdWorkingTimeSchema) {
			constructor(iUserId,  userGuid,  sUserName,  sFullName,  idPosition,  sPosName,  sPosDisplayName,  alRoles,  alSkills, idArea,  sAreaName,  iLocationId,  iParentLocationId,  sLocationName,  bEnabled, alPositions, alOrganizations, iTimeZoneId, iIdWorkingTimeSchema);
		}
		#endregion
        /// <summary>
        /// The CUser constructors keep the user object so UserProperties can load later. The client
        /// IP defaults to empty.
        /// </summary>
        public CCredential(CUser oUser) {
            constructor(oUser, "");
        }
        public CCredential(CUser oUser, string clientIP)
        {
			constructor(oUser, clientIP);
        }

        void constructor(int iUserId, Guid userGuid, string sUserName, string sFullName, int idPosition, string sPosName, string sPosDisplayName, ArrayList alRoles, ArrayList alSkills, int idArea, string sAreaName, int iLocationId, int iParentLocationId, string sLocationName, bool bEnabled, ArrayList alPositions, ArrayList alOrganizations,int iTimeZoneId, int iIdWorkingTimeSchema) {
            this.iUserId = iUserId;
            this.userGuid = userGuid;
            this.FullName = sFullName;
            this.iPositionId = idPosition;
            this.PosName = sPosName;
            this.PosDisplayName = sPosDisplayName;
            this.alPositions = alPositions;

            this.alRoles = alRoles;
            this.alSkills = alSkills;

            this.iAreaId = idArea;
            this.AreaName = sAreaName;
            this.iLocationId = iLocationId;
            this.iParentLocationId = iParentLocationId;
            this.LocationName = sLocationName;
            this.bEnabled = bEnabled;
            this.alOrganizations = alOrganizations;
            this.iTimeZoneId = iTimeZoneId;
            this.iIdWorkingTimeSchema = iIdWorkingTimeSchema;
            // These constructors call no NetworkCredential overload that takes a name, so the base
            // UserName is empty and sUserName is what gets stored. This path does not set the
            // lowercase username field or the sPosDisplayName field.
            this.UserName = (UserName.Length > 0?UserName:sUserName);

        }
		void constructor(CUser oUser, string clientIP)
        {
			// Keeping the CUser reference lets UserProperties and CurrentUiCulture read the user's
			// properties later.
			this._user = oUser;
			this.iUserId = oUser.Id;
			this.userGuid = oUser.UserGuid;
			this.FullName = oUser.FullName;
			// The first entry of oUser.Positions is taken as the primary position. For example,
			// positions Clerk with id 5 and Manager with id 8 give iPositionId 5, while an empty
			// list gives id 0 and empty names.
			this.iPositionId = oUser.Positions.Count > 0?((CPosition)oUser.Positions[0]).Id:0;
			this.PosName = oUser.Positions.Count > 0?((CPosition)oUser.Positions[0]).Name:string.Empty;
			this.PosDisplayName = this.sPosDisplayName = oUser.Positions.Count > 0?((CPosition)oUser.Positions[0]).DisplayName:string.Empty;
			this.alPositions = oUser.Positions;

			this.alRoles = oUser.Roles;
			this.alSkills = oUser.Skills;

			// A missing area or location maps to id 0 and an empty name instead of throwing.
			this.iAreaId = oUser.Area == null?0:oUser.Area.Id;
			this.AreaName = oUser.Area == null?string.Empty:oUser.Area.Name;
			this.iLocationId = oUser.Location == null?0:oUser.Location.Id;
			this.iParentLocationId = (oUser.Location!=null?oUser.Location.ParentLocationId:0);
			this.LocationName = oUser.Location == null?string.Empty:oUser.Location.Name;
			this.bEnabled = oUser.Enabled;

            // Without preferences, TimeZoneName stays null and the working time schema stays 0.
            if(oUser.UserPreferences != null) {
                this.TimeZoneName = oUser.UserPreferences.TimeZoneName;
                this.iIdWorkingTimeSchema = oUser.UserPreferences.WorkingTimeSchemaId;
            }
			// These set the base NetworkCredential Domain and UserName, which ToString and the
			// ICredential members read. The lowercase domain and username fields stay empty on
			// this path.
			this.Domain = oUser.Domain;
			this.UserName = oUser.UserName;
            LanguageId = oUser.LanguageId;

            alOrganizations = oUser.Organizations;
            this.offlineForms = oUser.OfflineFoms;
            this.ClientIP = clientIP;
        }

        /// <summary>
        /// Each call asks the stakeholder manager for this user's entity, and the result is not
        /// cached.
        /// </summary>
        public IBaseEntity Stakeholder(string nameSh)  {
           return GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeholderEntity(this.UserId, nameSh);
        }
        public IBaseEntity Stakeholder(int EntityId)  {
			return GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeholderEntity(this.UserId, EntityId);            
        }

        /// <summary>
        /// The user counts as in the stakeholder when the lookup returns a non-null entity. The
        /// name and id overloads both query the stakeholder manager on each call.
        /// </summary>
        public bool IsInStakeholder(string stakeholderName) {
            return (this.Stakeholder(stakeholderName) != null);
        }

        public bool IsInStakeholder(int stakeholderId) {
            return (GlobalLazyComponentForLegacyCode<IStakeHoldeManager>.Service.GetStakeholderEntity(this.UserId, stakeholderId) != null);
        }

        /// <summary>
		/// Determines if the user is member of the specified role
		/// </summary>
		/// <param name="sRoleName">role name</param>
		/// <returns>true when the user is member of the role</returns>
		public bool IsInRole(string sRoleName) {
			// A linear scan with case-sensitive ordinal string comparison, which returns true at
			// the first match; a null Roles list throws. The id and Guid overloads below follow
			// the same pattern.
			foreach (CRole sTmp in Roles)
				if (sTmp.Name == sRoleName)
					return true;
			return false;
		}

		public bool IsInRole(int iRoleId) {
			foreach (CRole sTmp in Roles)
				if (sTmp.Id == iRoleId)
					return true;
			return false;
		}

		public bool IsInRole( System.Guid roleId ) {
			foreach (CRole sTmp in Roles)
			if ( sTmp.GuidRole == roleId )
					return true;
			return false;
		}

        public bool IsInSkill(string sSkillName) {
            // The same scan over Skills, matching CSkill names exactly.
            foreach (CSkill sTmp in Skills)
                if (sTmp.Name == sSkillName)
                    return true;
            return false;
        }

        /// <summary>
        /// Checks if the user is in the passed skill
        /// </summary>
        /// <param name="iSkillId">Skill Id</param>
        /// <returns>True if the user is in the passed skill</returns>
        public bool IsInSkill(int iSkillId) {
            foreach (CSkill sTmp in Skills)
                if (sTmp.Id == iSkillId)
                    return true;
            return false;
        }

		/// <summary>
		/// Determines if the user is member of the specified position
		/// </summary>
		/// <param name="sPositionName">position name</param>
		/// <returns>true when the user is member of the position</returns>
		public bool IsInPosition(string sPositionName) {
			// Scans every position the user holds, not only the primary one kept in iPositionId.
			foreach (CPosition sTmp in Positions)
				if (sTmp.Name == sPositionName)
					return true;
			return false;
		}

        /// <summary>
		/// Determines if the user is member of the specified position
		/// </summary>
		/// <param name="positionId">position id</param>
		/// <returns>true when the user is member of the position</returns>
		public bool IsInPosition(int positionId) {
			foreach (CPosition sTmp in Positions)
				if (sTmp.Id == positionId)
					return true;
			return false;
		}

        public ReadOnlyCollection<int> GetOrganizationIds()
        {
            // Returns a read-only snapshot of the ids in list order, so later changes to the
            // organization list do not show in it. A null list throws.
            return Organizations.Cast<COrganizationVO>().Select(o => o.Id).ToList().AsReadOnly();
        }

		#region ICredential implementation
		/// <summary>
		/// Inherited from IDisposable
		/// </summary>
		public void Dispose() {
			// Only flips the flag, which is also serialized. Nothing is released and the object
			// stays usable.
			if(!disposed) {
				disposed = true;
			}
        }

		/// <summary>
		/// Implementation of the GetObjectData method to provide custom serialization.
		/// </summary>
        /// <param name="info">An instance which represent the object to serialize.</param>
        /// <param name="context">The structure containing the serialization stream.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Values are written under fixed key names, and some keys differ from the member
            // names, such as PosName under sPosName and ClientIP under sClientIP, so any reader
            // must use these keys. userGuid, LanguageId, offlineForms and the CUser reference are
            // not written. sPosDisplayName is written from the field, which only the CUser path
            // assigns, and the base credential's password is included as it stands.
            info.AddValue("iUserId", this.iUserId);
            info.AddValue("FullName", this.FullName);
            info.AddValue("alRoles", this.alRoles);
            info.AddValue("alSkills", this.alSkills);
            info.AddValue("iPositionId", this.iPositionId);
            info.AddValue("sPosName", this.PosName);
            info.AddValue("sPosDisplayName", this.sPosDisplayName);
            info.AddValue("alPositions", this.alPositions);
            info.AddValue("bEnabled", this.bEnabled);
            info.AddValue("iAreaId", this.iAreaId);
            info.AddValue("sAreaName", this.AreaName);
            info.AddValue("iLocationId", this.iLocationId);
            info.AddValue("iParentLocationId", this.iParentLocationId);
            info.AddValue("sLocationName", this.LocationName);
            info.AddValue("iTimeZoneId", this.iTimeZoneId);
            info.AddValue("sTimeZoneName", this.TimeZoneName);
            info.AddValue("iIdWorkingTimeSchema", this.iIdWorkingTimeSchema);
            info.AddValue("disposed", this.disposed);
            info.AddValue("alOrganizations", this.alOrganizations);
            info.AddValue("iIdOrganizationNewCase", this.iIdOrganizationNewCase);
            info.AddValue("userProperties", this.userProperties);
			info.AddValue("sClientIP", this.ClientIP);

            info.AddValue("domain", this.Domain);
            info.AddValue("password", this.Password);
            info.AddValue("userName", this.UserName);
        }

		/// <summary>
		/// Describes the credential: domain, user, ids, client address and roles
		/// </summary>
        public override string ToString()
        {
            // Roles must be a non-null list of CRole items. Example output: dom/user1:Full Name,
            // then a tab, 42: and the guid, a tab, the client IP, a tab, and the role display
            // names joined by a comma and a space.
            var allRoles = String.Join(", ", Roles.Cast<CRole>().Map(r => r.DisplayName));
            return $"{Domain}/{UserName}:{FullName}\t{UserId}:{GuidUser}\t{ClientIP}\t{allRoles}";
        }

        #region Explicit Interface Implementations

        /// <summary>
        /// The explicit ICredential members read the base NetworkCredential values, not the
        /// lowercase fields.
        /// </summary>
        string ICredential.UserName { get { return UserName; } }
        string ICredential.Domain { get { return Domain; } }

        #endregion Explicit Interface Implementations
        #endregion
    }
}
