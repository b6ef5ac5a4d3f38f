using System;
using System.Data;
using System.Collections;
using System.Globalization;
using PrireNor.EntityManager;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.Organization
{
	/// <summary>
	/// This class provide the properties of the users of the system
	/// </summary>
	[Serializable()]
	public class CUser : IDisposable
	{
        private int iId;
        private Guid userGuid;
        private string sFullName;
        private string sUserName;
        private string sDomain;
        private string sEmail;
        private int? iLanguageId;
		bool bNotifByMessenger;
		int iAreaId;
		CArea area;
		int iLocationId;
		CLocation location;
        private bool bEnabled;
        private bool bEnabledForAssignation;
        private int iBossId;
        private bool bCreatedCasesSkipAssigRules;
        private bool bOfflineFoms;
		ArrayList alPositions = null;
		ArrayList alRoles = null;
		ArrayList alSkills = null;
        CUserPreference userPreferences = null;
        /// <summary>
        /// Resolved on first use and then shared by every CUser in the AppDomain, so the service
        /// locator is not queried while objects are only being built.
        /// </summary>
        private static readonly Lazy<IBusinessEnvironmentService> BusinessEnvironmentService = 
            new Lazy<IBusinessEnvironmentService>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service);
        
        ArrayList alOrganizations;

		#region Properties

		/// <summary>
		/// User identifier
		/// </summary>
		public int Id
		{
			get{return iId;}
		}

		/// <summary>
		/// Full name of the user
		/// </summary>
		public string FullName
		{
			get{return sFullName;}
		}
        /// <summary>
        /// UserGuid of the user
        /// </summary>
        public Guid UserGuid
        {
            get { return userGuid; }
        }
		/// <summary>
		/// Username of the user
		/// </summary>
		public string UserName
		{
			get{return sUserName;}
		}

		/// <summary>
		/// Domain of the user
		/// </summary>
		public string Domain
		{
			get{return sDomain;}
		}

		/// <summary>
		/// E-mail of the user
		/// </summary>
		public string Email
		{
			get{return sEmail;}
		}

		/// <summary>
		/// Language identifier of the user
		/// </summary>
        public int? LanguageId
		{
			get{return iLanguageId;}
		}

		/// <summary>
		/// Notify notifications by messenger
		/// </summary>
		public bool NotifByMessenger
		{
			get
			{
				return bNotifByMessenger;
			}

			set
			{
				bNotifByMessenger = value;
			}
		}

	
		/// <summary>
		/// Position of the user
		/// </summary>
		public virtual CPosition Position
		{
			get
			{
				CPosition positionAux = null;
                // Shares the alPositions cache with Positions, so whichever is read first loads
                // the list for both.
                if (alPositions == null)
                {
                    alPositions = getPositions();
                }
                // The first position in the list counts as the user's position. When the user has
                // no positions this returns null.
                if (alPositions.Count > 0)
                {
                    positionAux = (CPosition)alPositions[0];
                }
				return positionAux;
			}
		}

		/// <summary>
		/// Area of the user
		/// </summary>
		public virtual CArea Area
		{
			get
			{
				// Loaded once from the area id given at construction and then cached. A null
				// result is fetched again on the next read.
				if(area == null)
				{
					area = getArea(iAreaId);
				}
				return area;
			}
		}

		/// <summary>
		/// Location of the user
		/// </summary>
		public virtual CLocation Location
		{
			get
			{	
				// Loaded once from the location id given at construction and cached, like Area.
				if(location == null)
				{
					location = getLocation(iLocationId);
				}
				return location;
			}
		}

        public bool Enabled { get { return bEnabled; } }

        public bool EnabledForAssignation { get { return bEnabledForAssignation; } }

		/// <summary>
		/// User that is a boss of this user
		/// </summary>
		public int BossId
		{
			get{return iBossId;}
		}

        public virtual bool CreatedCasesSkipAssigRules 
        { 
            get 
            {
                // The stored flag only takes effect at design time. In any other environment this
                // always reports false, whatever value was passed to the constructor.
                if (BusinessEnvironmentService.Value.GetCurrentEnvironment().EnvType != EnvironmentType.DEVELOPMENT)
                {
                    return false;
                }
                else
                {
                    return bCreatedCasesSkipAssigRules;
                }
            }
 
        }

        /// <summary>
        /// returns an array list of user Roles
        /// </summary>
        public virtual System.Collections.ArrayList Roles
        {
            get
            {
                // The first read goes to the user manager. Later reads return the same ArrayList
                // instance, so changes a caller makes to it are seen by every later reader.
                if (alRoles == null)
                {
                    alRoles = getRoles();
                }
                return alRoles;
            }
        }

        /// <summary>
        /// returns an array list of user Skills
        /// </summary>
        public virtual System.Collections.ArrayList Skills
        {
            get
            {
                if (alSkills == null)
                {
                    alSkills = getSkills();
                }
                return alSkills;
            }
        }

        /// <summary>
        /// returns an array list of user Positions
        /// </summary>
        public virtual System.Collections.ArrayList Positions
        {
            get
            {
                if (alPositions == null)
                {
                    alPositions = getPositions();
                }
                return alPositions;
            }
        }

        /// <summary>
        /// returns an instance of the UserPreference class
        /// </summary>
        public virtual CUserPreference UserPreferences
        {
            get
            {
                if (userPreferences == null)
                {
                    userPreferences = getUserPreferences();
                }
                return userPreferences;
            }
        }

        /// <summary>
        /// Indicates if this user allow to work in offline mode
        /// </summary>
        public bool OfflineFoms
        {
            set { bOfflineFoms = value; }
            get { return bOfflineFoms; }
        }

        /// <summary>
        /// returns an array list of user Organizations
        /// </summary>
        public virtual System.Collections.ArrayList Organizations
        {
            get
            {
                if (alOrganizations == null)
                {
                    alOrganizations = getOrganizations();
                }
                return alOrganizations;
            }
        }

        public string ContactCell { get; set; }

        public string ContactMessenger { get; set; }

        public double BaCreatedTime { get; set; }

        /// <summary>
        /// Derived on every read from BaCreatedTime, which holds milliseconds since the Unix epoch.
        /// </summary>
        public DateTime CreatedTime { get { return UnixTimeStampToDateTime(BaCreatedTime); } }

        public double BaLastUpdated { get; set; }

        /// <summary>
        /// Derived on every read from BaLastUpdated, using the same millisecond scale as
        /// CreatedTime.
        /// </summary>
        public DateTime LastUpdated { get { return UnixTimeStampToDateTime(BaLastUpdated); } }
		#endregion

		#region Constructors
		/// <summary>
		/// User class constructor
		/// </summary>
		/// <param name="iId">Identifier of the user</param>
		/// <param name="sFullName">Full name of the user</param>
		/// <param name="sUserName">Username of the user</param>
        /// <param name="sDomain">Domain of the user</param>
		/// <param name="sEmail">E-mail of the user</param>
		/// <param name="iAreaId">Area of the user</param>
		/// <param name="iLocationId">Location of the user</param>
        /// <param name="bCreatedCasesSkipAssigRules">User is created cases skip assignation rules</param>
		public CUser(int iId, Guid userGuid, string sFullName, string sUserName, string sDomain, string sEmail, int? iLanguageId, int iAreaId, int iLocationId, bool bEnabled, int iBossId, bool bEnabledForAssignation, bool bCreatedCasesSkipAssigRules, bool bOfflineforms)
		{
			this.iId = iId;
            this.userGuid = userGuid;
			this.sFullName = sFullName;
			this.sUserName = sUserName;
            this.sDomain = sDomain;
			this.sEmail = sEmail;
            this.iLanguageId = iLanguageId;
			this.iAreaId = iAreaId;
			this.iLocationId = iLocationId;
            this.bEnabled = bEnabled;
            this.bEnabledForAssignation = bEnabledForAssignation;
            this.iBossId = iBossId;
            this.bCreatedCasesSkipAssigRules = bCreatedCasesSkipAssigRules ;
            this.bOfflineFoms = bOfflineforms;
		}
        /// <summary>
        /// Leaves UserGuid as Guid.Empty, LanguageId as null and OfflineFoms as false.
        /// </summary>
        public CUser(int iId, string sFullName, string sUserName, string sDomain, string sEmail, int iAreaId, int iLocationId, bool bEnabled, int iBossId, bool bEnabledForAssignation, bool bCreatedCasesSkipAssigRules) {
            this.iId = iId;
            this.sFullName = sFullName;
            this.sUserName = sUserName;
            this.sDomain = sDomain;
            this.sEmail = sEmail;
            this.iAreaId = iAreaId;
            this.iLocationId = iLocationId;
            this.bEnabled = bEnabled;
            this.bEnabledForAssignation = bEnabledForAssignation;
            this.iBossId = iBossId;
            this.bCreatedCasesSkipAssigRules = bCreatedCasesSkipAssigRules;
        }
		#endregion
        #region Hash for user properties
        /// <summary>
        /// Return user properties in a hash for easier searches
        /// </summary>
        public Hashtable getUserProperties
        {
            get
            {
                // Builds a new table and queries the entity on every read. Callers that need
                // several values should keep the result.
                return getUserPropertiesAsHashTable();
            }
        }
        /// <summary>
        /// Returns the User metadata (i.e. User ID number)
        /// </summary>
        /// <returns>Entity with user properties</returns>
        public virtual CEntity UserProperties()
		{
			// The entity is fetched by this user's Id on each call and is not cached.
			return CEntityManager.GetEntity("WFUSER", this.iId);
		}

        /// <summary>
        /// Return user properties in a hash for easier searches
        /// </summary>
        public Hashtable getUserPropertiesAsHashTable()
        {
            // Keys are lowercased and also compared case-insensitively, so a lookup with any
            // casing finds the column.
            Hashtable hash = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            DataTable properties = UserProperties().GetDataTable();

            // Fills the hash table
            if (properties != null && properties.Rows.Count == 1)
            {
                foreach (DataColumn column in properties.Columns)
                {
                    // Values are filled only when exactly one row comes back. Hashtable.Add throws
                    // if two column names differ only by case.
                    hash.Add(column.ColumnName.ToLower(), properties.Rows[0][column]);
                }
            }
            else if (properties != null)
            {
                foreach (DataColumn column in properties.Columns)
                {
                    // With zero rows or more than one, the same keys are still present but every
                    // value is null. Callers can therefore rely on the keys existing.
                    hash.Add(column.ColumnName.ToLower(), null);
                }
            }

            return hash;
        }

        /// <summary>
        /// Return user properties in a hash for easier searches for SCIM only, keys keep the attribute source names
        /// </summary>
        public Hashtable getUserPropertiesAsHashTableForSCIM()
        {
            var hash = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
            var attributes = (Hashtable)UserProperties().Attributes;
            // Fills the hash table
            foreach (CAttribute a in attributes.Values)
            {
                // Keys are the attribute source names, not column names. Two attributes with the
                // same source, ignoring case, make Add throw.
                hash.Add(a.Source, a.Value);
            }

            return hash;
        }

        /// <summary>
        /// Returns a specify properties for an user
        /// </summary>
        /// <param name="upMetadata">User property to be retrieved from an user</param>
        /// <returns>Property value for the User</returns>
        public object getUserPropertyValue(CUserProperty upMetadata)
        {
            object value = null;
            var userProps = UserProperties();
            // Properties with a multiple-to-multiple relation live in the entity's facts under the
            // related fact name. All others are read by attribute id.
            if (upMetadata.isMultipleMultipleRelation) {
                value = userProps.Facts[upMetadata.RelatedFact.Name];
            }
            else {
                value = userProps.AttributesID[upMetadata.UserPropertyAttribId];
            }

            return value;
        }

        /// <summary>
        /// Same lookup as the overload above, but against an entity the caller has already loaded.
        /// This avoids one fetch per property when reading many of them.
        /// </summary>
        public object getUserPropertyValue(CUserProperty upMetadata, CEntity entUsrPropVals)
        {
            object value = null;
            if (upMetadata.isMultipleMultipleRelation) {
                value = entUsrPropVals.Facts[upMetadata.RelatedFact.Name];
            }
            else {
                value = entUsrPropVals.AttributesID[upMetadata.UserPropertyAttribId];
            }

            return value;
        }
        #endregion

        /// <summary>
        /// Return user culture
        /// </summary>
        public CultureInfo getUserCulture() {
            CUserManager userManager = new CUserManager();
            // Asked from the user manager on every call; the culture is not cached on this object.
            return userManager.getUserCulture(this.Id);
        }

		#region Private methods

		private CPosition getPosition(int iPositionId)
		{
			// Each helper creates its own manager for a single call and disposes it straight
			// afterwards.
			CUserManager userManager = new CUserManager();
			CPosition position = userManager.getPosition(iPositionId);
			userManager.Dispose();
			return position;
		}

		private CArea getArea(int iAreaId)
		{
			CUserManager userManager = new CUserManager();
			CArea area = userManager.getArea(iAreaId);
			userManager.Dispose();
			return area;
		}

		private CLocation getLocation(int iLocationId)
		{
			CUserManager userManager = new CUserManager();
			CLocation location = userManager.getLocation(iLocationId);
			userManager.Dispose();
			return location;
		}

        private ArrayList getRoles()
        {
            CUserManager userManager = new CUserManager();
            ArrayList roles = userManager.getRoles(this.iId);
            userManager.Dispose();
            return roles;
        }

        private ArrayList getSkills() {
            CUserManager userManager = new CUserManager();
            ArrayList skills = userManager.getSkills(this.iId);
            userManager.Dispose();
            return skills;
        }   

        private ArrayList getPositions() {
            CUserManager userManager = new CUserManager();
            ArrayList positions = userManager.getPositions(this.iId);
            userManager.Dispose();
            return positions;
        }

        private CUserPreference getUserPreferences()
        {
            CUserManager userManager = new CUserManager();
            CUserPreference preference = userManager.getUserPreferences(this.iId);
            userManager.Dispose();
            return preference;
        }

        private ArrayList getOrganizations()
        {
            CUserManager userManager = new CUserManager();
            ArrayList organizations = userManager.getOrganizations(this.iId);
            userManager.Dispose();
            return organizations;
        }

		#endregion
        /// <summary>
        /// Treats the value as milliseconds since 1970-01-01 UTC. For example, 86400000 gives
        /// 1970-01-02 00:00 UTC. The result always has DateTimeKind.Utc.
        /// </summary>
        public DateTime UnixTimeStampToDateTime(double timestamp)
        {
            // Timestamp is milliseconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddMilliseconds(timestamp).ToUniversalTime();
            return dtDateTime;
        }

        #region IDisposable Members
        private bool disposed;
        public void Dispose() {
            // Repeated calls do nothing after the first. Only objects that were actually loaded
            // are disposed.
            if (!disposed) {
                // Only area, location, skills and positions are disposed here. Roles,
                // organizations and preferences are left to their holders.
                if (area != null) {
                    area.Dispose();
                }
                if (location != null) {
                    location.Dispose();
                }
                if (alSkills != null) {
                    foreach (CSkill skill in alSkills) {
                        skill.Dispose();
                    }
                }
                if (alPositions != null) {
                    // Disposes the positions held in the shared list, so a CPosition previously
                    // returned by Position is disposed here as well.
                    foreach (CPosition position in alPositions) {
                        position.Dispose();
                    }
                }
                disposed = true;
            }
        }
        #endregion
    }
}
