using Prirenor.UtilCommon.Scheduler.VOs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// User value object.
    /// </summary>
    public class UserVO
    {
        #region Fields
        /// <summary>
        /// User identifier
        /// </summary>
        private int _idUser;

        /// <summary>
        /// User unique identifier
        /// </summary>
        private Guid _guidUser;

        /// <summary>
        /// User
        /// </summary>
        private string _user;

        /// <summary>
        /// Domain
        /// </summary>
        private string _domain;

        /// <summary>
        /// User name
        /// </summary>
        private string _userName;

        /// <summary>
        /// Delegate User name
        /// </summary>
        private string _delegateUserName;

        /// <summary>
        /// Delegate User identifier
        /// </summary>
        private int _idDelegateUser;
        /// <summary>
        /// Regional settings are held as strings, so readers must parse them; no constructor here
        /// sets any of them.
        /// </summary>
        private string _language;
        private string _symbol;
        private string _decimalSeparator;
        private string _groupSeparator;
        private string _decimalDigits;
        private string _shortDateFormat;
        private string _timeFormat;
        private string _longDateFormat;
        /// <summary>
        /// Never set by a constructor, so these stay 0 unless assigned.
        /// </summary>
        private int _twoDigitYearMax;
        private int _twoDigitYearMaxDelta;
        private bool _isMultiOrganization;

        /// <summary>
        /// E-Mail
        /// </summary>
        private string _sEmail;

        /// <summary>
        /// Indicates if user are enabled
        /// </summary>
        private bool _bEnabled;

        /// <summary>
        /// Indicates if user are enabled for assignation
        /// </summary>
        private bool _bEnabledForAssignation;
        
        /// <summary>
        /// Upload max filesize parameter
        /// </summary>
        private string _uploadMaxFileSize;
        
        /// <summary>
        /// Offline forms enabled for the user
        /// </summary>
        private bool _offlineForms;

        /// <summary>
        /// Allow save credential (user name and password) on web work portal
        /// </summary>
        private bool _allowSaveCredentials;

        /// <summary>
        /// Area identifier
        /// </summary>
        private string _area;

        /// <summary>
        /// Position name
        /// </summary>
        private string _positionName;

        /// <summary>
        /// Position display name
        /// </summary>
        private string _positionDisplayName;

        /// <summary>
        /// Roles information
        /// </summary>
        private List<ElementVO> _roles;

        /// <summary>
        /// Skills information
        /// </summary>
        private List<ElementVO> _skills;

        /// <summary>
        /// Organizations information
        /// </summary>
        private List<ElementVO> _organizations;

        /// <summary>
        /// Positions information
        /// </summary>
        private List<ElementVO> _positions;
        
        /// <summary>
        /// User properties information
        /// </summary>
        private List<UserPropertyVO> _userProperties;
        /// <summary>
        /// Defaults to true, so a user built without a removableFromUserGroup argument counts as
        /// removable.
        /// </summary>
        private bool _removableFromUserGroup = true;
        private bool enableExpireAccount;    
        private string _userFullName;
        private string _userStartPage;
        /// <summary>
        /// Nullable so that a value that was not sent (null) can be told apart from an explicit
        /// false.
        /// </summary>
        private bool? _notifyByEmail;
        private bool? _delegateEnabled;
        private string _timeZoneName;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the identifier user.
        /// </summary>
        /// <value>The identifier user.</value>
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        /// <summary>
        /// Gets or sets the unique identifier user.
        /// </summary>
        /// <value>The unique identifier user.</value>
        public Guid GuidUser
        {
            get { return _guidUser; }
            set { _guidUser = value; }
        }

        /// <summary>
        /// Gets or sets user name
        /// </summary>
        /// <value>The name of the user.</value>
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the delegate user.
        /// </summary>
        /// <value>The name of the delegate user.</value>
        public string DelegateUserName
        {
            get { return _delegateUserName; }
            set { _delegateUserName = value; }
        }

        /// <summary>
        /// Gets or sets the id delegate user.
        /// </summary>
        /// <value>The id delegate user.</value>
        public int IdDelegateUser
        {
            // Constructors that take no delegate set this to -1, while the parameterless
            // constructor leaves it at 0.
            get { return _idDelegateUser; }
            set { _idDelegateUser = value; }
        }
        public string Language
        {
            get { return _language; }
            set { _language = value; }
        }

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value; }
        }

        public string DecimalSeparator
        {
            get { return _decimalSeparator; }
            set { _decimalSeparator = value; }
        }

        public string GroupSeparator
        {
            get { return _groupSeparator; }
            set { _groupSeparator = value; }
        }

        public string DecimalDigits
        {
            get { return _decimalDigits; }
            set { _decimalDigits = value; }
        }

        public string ShortDateFormat
        {
            get { return _shortDateFormat; }
            set { _shortDateFormat = value; }
        }

        public string TimeFormat
        {
            get { return _timeFormat; }
            set { _timeFormat = value; }
        }

        public string LongDateFormat
        {
            get { return _longDateFormat; }
            set { _longDateFormat = value; }
        }

        public int TwoDigitYearMax
        {
            get { return _twoDigitYearMax; }
            set { _twoDigitYearMax = value; }
        }

        public int TwoDigitYearMaxDelta
        {
            get { return _twoDigitYearMaxDelta; }
            set { _twoDigitYearMaxDelta = value; }
        }

        public bool IsMultiOrganization
        {
            get { return _isMultiOrganization; }
            set { _isMultiOrganization = value; }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        public string Email
        {
            get { return _sEmail; }
            set { _sEmail = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UserVO"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UserVO"/> is enabled for assignation.
        /// </summary>
        /// <value><c>true</c> if enabledForAssignation; otherwise, <c>false</c>.</value>
        public bool EnabledForAssignation
        {
            get { return _bEnabledForAssignation; }
            set { _bEnabledForAssignation = value; }
        }

        /// <summary>
        /// Gets or sets the upload max file size.
        /// </summary>
        /// <value>The upload max file size.</value>
        public string UploadMaxFileSize
        {
            get { return _uploadMaxFileSize; }
            set { _uploadMaxFileSize = value; }
        }

        /// <summary>
        /// Gets or sets the allow save credential (user name and password) on web work portal.
        /// </summary>
        /// <value><c>true</c> if credentials may be saved; otherwise, <c>false</c>.</value>
        public bool AllowSaveCredentials
        {
            get { return _allowSaveCredentials; }
            set { _allowSaveCredentials = value; }
        }

        /// <summary>
        /// Gets enabled for cases usage in offline mode
        /// </summary>
        public bool OfflineForms
        {
            // Has no setter; only the full constructor sets it, and only when the
            // ASYNCH_CASES_OFFLINE setting is "1", otherwise it is false.
            get { return _offlineForms; }
        }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>The area.</value>
        public string Area
        {
            get { return _area; }
            set { _area = value; }
        }

        /// <summary>
        /// Gets or sets the name of the position.
        /// </summary>
        /// <value>The name of the position.</value>
        public string PositionName
        {
            get { return _positionName; }
            set { _positionName = value; }
        }

        /// <summary>
        /// Gets or sets the position display name.
        /// </summary>
        /// <value>The position display name.</value>
        public string PositionDisplayName
        {
            get { return _positionDisplayName; }
            set { _positionDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the roles.
        /// </summary>
        /// <value>The roles.</value>
        public List<ElementVO> Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        /// <summary>
        /// Gets or sets the skills.
        /// </summary>
        /// <value>The skills.</value>
        public List<ElementVO> Skills
        {
            get { return _skills; }
            set { _skills = value; }
        }

        /// <summary>
        /// Gets or sets the organizations.
        /// </summary>
        /// <value>The organizations.</value>
        public List<ElementVO> Organizations
        {
            get { return _organizations; }
            set { _organizations = value; }
        }

        /// <summary>
        /// Gets or sets the positions.
        /// </summary>
        /// <value>The position.</value>
        public List<ElementVO> Positions
        {
            get { return _positions; }
            set { _positions = value; }
        }

        /// <summary>
        /// Gets or sets the custom properties.
        /// </summary>
        /// <value>The custom properties.</value>
        public List<UserPropertyVO> UserProperties
        {
            get { return _userProperties; }
            set { _userProperties = value; }
        }

        /// <summary>
        /// These auto-properties are set by no constructor, so they start null.
        /// </summary>
        public List<StakeholderAssociatedUser> StakeholderAssociatedUser { get; set; }

        /// <summary>
        /// Gets or sets the user picture.
        /// </summary>
        /// <value>The user picture.</value>
        public string UserPicture { get; set; }

        public bool EnableExpireAccount
        {
            get { return enableExpireAccount; }
            set { enableExpireAccount = value; }
        }

        /// <summary>
        /// Gets or sets the name of the user full.
        /// </summary>
        /// <value>The name of the user full.</value>
        public string UserFullName
        {
            get { return _userFullName; }
            set { _userFullName = value; }
        }

        /// <summary>
        /// Keeps its true default unless a constructor with the flag or the setter changes it.
        /// </summary>
        public bool RemovableFromUserGroup
        {
            get { return _removableFromUserGroup; }
            set { _removableFromUserGroup = value; }
        }

        public string UserStartPage
        {
            get { return _userStartPage; }
            set { _userStartPage = value; }
        }

        public bool? NotifyByEmail
        {
            get { return _notifyByEmail; }
            set { _notifyByEmail = value; }
        }

        public bool? DelegateEnabled
        {
            get { return _delegateEnabled; }
            set { _delegateEnabled = value; }
        }

        public string TimeZoneName
        {
            get { return _timeZoneName; }
            set { _timeZoneName = value; }
        }

        /// <summary>
        /// sets or sets the xsrf token.
        /// </summary>
        public string XSRFToken { get; set; }
        #endregion

        /// <summary>
        /// Leaves reference members null, IdUser and IdDelegateUser at 0, GuidUser at Guid.Empty
        /// and RemovableFromUserGroup true.
        /// </summary>
        public UserVO()
        {

        }

        /// <summary>
        /// Base for the Guid overloads: stores identity and sets the delegate id to -1 and the
        /// delegate, area and position names to empty strings, so these are never null; Email and
        /// the lists stay null.
        /// </summary>
        public UserVO(int idUser, Guid guidUser, string user, string domain, string userName)
        {
            this.IdUser = idUser;
            this.GuidUser = guidUser;
            this.User = user;
            this.Domain = domain;
            this.UserName = userName;
            this.IdDelegateUser = -1;
            this.DelegateUserName = String.Empty;
            this.Area = String.Empty;
            this.PositionName = String.Empty;
            this.PositionDisplayName = String.Empty;
        }

        /// <summary>
        /// Chains to the five-argument constructor first, so the delegate and position defaults are
        /// in place before Email is stored.
        /// </summary>
        public UserVO(int idUser, Guid guidUser, string user, string domain, string userName, string email) : this(idUser, guidUser, user, domain, userName)
        {
            this.Email = email;
        }

        /// <summary>
        /// Runs the five-argument constructor, then stores the email, then overrides the removable
        /// flag.
        /// </summary>
        public UserVO(int idUser, Guid guidUser, string user, string domain, string userName, string email, bool removableFromUserGroup) : this(idUser, guidUser, user, domain, userName, email)
        {
            this.RemovableFromUserGroup = removableFromUserGroup;
        }

        /// <summary>
        /// Same defaults without an email, so Email stays null here.
        /// </summary>
        public UserVO(int idUser, Guid guidUser, string user, string domain, string userName, bool removableFromUserGroup) : this(idUser, guidUser, user, domain, userName)
        {
            this.RemovableFromUserGroup = removableFromUserGroup;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserVO"/> class.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="user">The user.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="idDelegateUser">The id delegate user.</param>
        /// <param name="delegateUserName">Name of the delegate user.</param>
        public UserVO(int idUser, string user, string domain, string userName, int idDelegateUser, string delegateUserName)
        {
            // Takes no Guid, so GuidUser stays Guid.Empty; Area and the position names are not set
            // and stay null, unlike the Guid overloads.
            this.IdUser = idUser;
            this.User = user;
            this.Domain = domain;
            this.UserName = userName;
            this.IdDelegateUser = idDelegateUser;
            this.DelegateUserName = delegateUserName;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UserVO"/> class.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="user">The user.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="email">The email.</param>
        /// <param name="enabled">If set to true, the user is enabled; otherwise, disabled.</param>
        /// <param name="enabledForAssignation">If set to true, the user is enabled for assignation; otherwise, not assignable.</param>
        /// <param name="roles">The roles.</param>
        /// <param name="userProperties">The user properties.</param>
        public UserVO(int idUser, string user, string domain, string userName, string email, bool enabled, bool enabledForAssignation,
            ArrayList roles, Hashtable userProperties)
        {
            // No Guid parameter, so GuidUser stays Guid.Empty.
            this.IdUser = idUser;
            this.User = user;
            this.Domain = domain;
            this.UserName = userName;
            this.Email = email;
            this.Enabled = enabled;
            this.EnabledForAssignation = enabledForAssignation;

            this.IdUser = idUser;
            this.User = user;
            this.Domain = domain;
            this.UserName = userName;
            // Delegate and position members get the same empty defaults as the Guid constructors.
            this.IdDelegateUser = -1;
            this.DelegateUserName = string.Empty;
            this.Area = string.Empty;
            this.PositionName = string.Empty;
            this.PositionDisplayName = string.Empty;

            //Get roles
            List<ElementVO> roleList = new List<ElementVO>();
            // The typed loop variable casts each element, so every entry in roles must be a CRole
            // or an InvalidCastException is thrown; a null roles list or a null element throws
            // NullReferenceException.
            foreach (PrireNor.Organization.CRole roleAux in roles)
            {
                ElementVO roleElement = new ElementVO(roleAux.Id, roleAux.Name, roleAux.DisplayName);

                roleList.Add(roleElement);
            }

            // Always a new list, empty when roles is empty; Skills, Organizations and Positions
            // stay null in this overload.
            this.Roles = roleList;

            //Get properties            
            List<UserPropertyVO> propList = new List<UserPropertyVO>();
            // Hashtable enumeration order is not defined, so UserProperties may not keep the order
            // in which the properties were added; a null table throws.
            foreach (DictionaryEntry entry in userProperties)
            {
                // Null values become empty strings, so Value is never null here; for example the
                // entry ("Phone", null) becomes a property with Key "Phone" and Value "".
                UserPropertyVO property = new UserPropertyVO(entry.Key.ToString(), (entry.Value != null ? entry.Value.ToString() : ""));
                propList.Add(property);
            }

            this.UserProperties = propList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserVO"/> class.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="user">The user.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="idDelegateUser">The id delegate user.</param>
        /// <param name="delegateUserName">Name of the delegate user.</param>
        /// <param name="area">The area.</param>
        /// <param name="positionName">Name of the position.</param>
        /// <param name="positionDisplayName">Display name of the position.</param>
        /// <param name="roles">The roles.</param>
        /// <param name="skills">The skills.</param>
        /// <param name="organizations">The organizations.</param>
        /// <param name="positions">The position.</param>
        /// <param name="userProperties">The user properties.</param>
        public UserVO(int idUser, Guid guidUser, string user, string domain, string userName, int idDelegateUser, string delegateUserName,
            string area, string positionName, string positionDisplayName, ArrayList roles, ArrayList skills, ArrayList organizations, ArrayList positions,
            Hashtable userProperties, string userFullName, bool offlineForms)
        {
            // Every argument is stored as given, so null strings stay null here, unlike the
            // shorter overloads that replace them with empty strings.
            this.IdUser = idUser;
            this.GuidUser = guidUser;
            this.User = user;
            this.Domain = domain;
            this.UserName = userName;
            this.IdDelegateUser = idDelegateUser;
            this.DelegateUserName = delegateUserName;
            this.Area = area;
            this.PositionName = positionName;
            this.PositionDisplayName = positionDisplayName;
            this.UserFullName = userFullName;

            // Starts false and takes the argument only when the setting is exactly "1"; any other
            // value ignores offlineForms.
            this._offlineForms = false;
            // The setting is read every time this constructor runs, once per user when building a
            // list.
            if (Prirenor.Settings.CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1")
            {
                this._offlineForms = offlineForms;
            }

            // Get roles
            List<ElementVO> roleList = new List<ElementVO>();
            // Each element must be a CRole, or the cast in the loop throws.
            foreach (PrireNor.Organization.CRole roleAux in roles)
            {
                ElementVO roleElement = new ElementVO(roleAux.Id, roleAux.Name, roleAux.DisplayName);

                roleList.Add(roleElement);
            }

            this.Roles = roleList;

            // Get skills
            List<ElementVO> skillList = new List<ElementVO>();
            // Each element must be a CSkill, or the cast in the loop throws.
            foreach (PrireNor.Organization.CSkill skillAux in skills)
            {
                ElementVO skillElement = new ElementVO(skillAux.Id, skillAux.Name, skillAux.DisplayName);

                skillList.Add(skillElement);
            }

            this.Skills = skillList;

            // Get organization
            List<ElementVO> organizationList = new List<ElementVO>();
            foreach (PrireNor.Organization.COrganization organizationAux in organizations)
            {
                // Members are read through COrganizationVO, so each element must be of that type
                // at run time, not only a COrganization, or the cast throws InvalidCastException.
                ElementVO organizationElement = new ElementVO(((COrganizationVO)organizationAux).Id, ((COrganizationVO)organizationAux).Name, ((COrganizationVO)organizationAux).DisplayName);

                organizationList.Add(organizationElement);
            }

            this.Organizations = organizationList;

            // Get position
            List<ElementVO> positionList = new List<ElementVO>();
            // Each element must be a CPosition, or the cast in the loop throws.
            foreach (PrireNor.Organization.CPosition positionAux in positions)
            {
                ElementVO positionElement = new ElementVO(positionAux.Id, positionAux.Name, positionAux.DisplayName);

                positionList.Add(positionElement);
            }

            // All four lists are rebuilt in input order as new ElementVO lists; an empty input
            // gives an empty list, not null.
            this.Positions = positionList;

            // Get properties            
            List<UserPropertyVO> propList = new List<UserPropertyVO>();
            // Same mapping as the shorter constructor: keys through ToString, null values as empty
            // strings, order not defined.
            foreach (DictionaryEntry entry in userProperties)
            {
                UserPropertyVO property = new UserPropertyVO(entry.Key.ToString(), (entry.Value != null ? entry.Value.ToString() : ""));
                propList.Add(property);
            }

            this.UserProperties = propList;
        }
    }
}
