using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.Interfaces.AuthLog;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.Response
{
    /// <summary>
    /// User response info class.
    /// </summary>
    public class UserResponseInfo : IResponseInfo
    {
        #region Fields
        /// <summary>
        /// Every field here starts null except the delegate flag, so consumers must expect null for
        /// any member the handler did not fill.
        /// </summary>
        private UserVO _currentUser;
        private UserSettingsVO _currentUserSettings;
        private List<UserVO> _lstUsers;
        private List<KeyValueVO> _kvVO;
        private List<KeyValueGuid> _kvGuid;
        private ArrayList _arrayLst;
        private AuthLogResult _authLog;
        private List<DefaultWFClassUser> _lstDefaultUsers;
        private CAuthenticationInfo _authInfo;
        private EmailAuthenticationData _eMailAuthInfo;
        private AuthenticationResponse _authResponseInfo;
        /// <summary>
        /// Defaults to false, so delegation counts as enabled unless a handler sets this
        /// explicitly.
        /// </summary>
        private bool _disableDelegateUser = false;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current user settings.        
        /// </summary>
        /// <value>The current user settings.</value>
        public UserSettingsVO CurrentUserSettings
        {
            get { return _currentUserSettings; }
            set { _currentUserSettings = value; }
        }

        /// <summary>
        /// Gets or sets the current user information.
        /// </summary>
        /// <value>The current user.</value>
        public UserVO CurrentUser
        {
            get { return _currentUser; }
            set { _currentUser = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the delegate user is disabled.
        /// </summary>
        /// <value><c>true</c> if the delegate user is disabled; otherwise, <c>false</c>.</value>
        public bool DisableDelegateUser
        {
            get { return _disableDelegateUser; }
            set { _disableDelegateUser = value; }
        }

        /// <summary>
        /// Gets or sets the list from users.
        /// </summary>
        /// <value>The list users.</value>
        public List<UserVO> LstUsers
        {
            get { return _lstUsers; }
            set { _lstUsers = value; }
        }

        /// <summary>
        /// Gets or sets the value objects that contains the key and value. int
        /// </summary>
        /// <value>The kv VO.</value>
        public List<KeyValueVO> KvVO
        {
            // Integer-keyed pairs; KvGuid below carries pairs whose identifier is held as a string
            // instead.
            get { return _kvVO; }
            set { _kvVO = value; }
        }

        /// <summary>
        /// Gets or sets the value objects that contains the key and value. guid
        /// </summary>
        /// <value>The kv VO.</value>
        public List<KeyValueGuid> KvGuid
        {
            get { return _kvGuid; }
            set { _kvGuid = value; }
        }

        /// <summary>
        /// Gets or sets the array lst.
        /// </summary>
        /// <value>The array lst.</value>
        public ArrayList ArrayLst
        {
            // Untyped list; its element type depends on whoever filled it, and each element must
            // be cast by the reader.
            get { return _arrayLst; }
            set { _arrayLst = value; }
        }

        /// <summary>
        /// Gets or sets the authentication log.
        /// </summary>
        /// <value>The authentication log.</value>
        public AuthLogResult AuthLog
        {
            // AuthLog, AuthInfo, EMailAuthInfo and AuthResponseInfo are independent; setting one
            // never fills the others.
            get { return _authLog; }
            set { _authLog = value; }
        }

        /// <summary>
        /// Gets or sets the list default users.
        /// </summary>
        /// <value>The list default users.</value>
        public List<DefaultWFClassUser> LstDefaultUsers
        {
            // Each entry pairs a user with a workflow class; the list is returned as stored and is
            // not copied.
            get { return _lstDefaultUsers; }
            set { _lstDefaultUsers = value; }
        }

        /// <summary>
        /// Gets or sets the authentication info.
        /// </summary>
        /// <value>The auth info.</value>
        public CAuthenticationInfo AuthInfo
        {
            get { return _authInfo; }
            set { _authInfo = value; }
        }

        /// <summary>
        /// Gets or sets the E mail auth info.
        /// </summary>
        /// <value>The E mail auth info.</value>
        public EmailAuthenticationData EMailAuthInfo
        {
            get { return _eMailAuthInfo; }
            set { _eMailAuthInfo = value; }
        }

        /// <summary>
        /// Gets or sets the auth response info.
        /// </summary>
        /// <value>The auth response info.</value>
        public AuthenticationResponse AuthResponseInfo
        {
            get { return _authResponseInfo; }
            set { _authResponseInfo = value; }
        }

        #endregion

        #region Constructors

        #endregion
    }
}
