namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// User parameters.
    /// </summary>
    public class UserParameters
    {
        #region Fields
        private string _userName;
        private string _userFullName;
        private string _domain;
        private UserFiltersInfo _userFiltersInfo;
        /// <summary>
        /// Not set by the four-argument constructor; it stays null unless assigned.
        /// </summary>
        private string _password;
        private string _sourceLogout;
        private string _userIdentity;
        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            // UserName and Domain are stored separately; nothing here combines or checks them.
            get { return _userName; }
            set { _userName = value; }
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
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }

        /// <summary>
        /// Gets or sets the user filters info.
        /// </summary>
        /// <value>The user filters info.</value>
        public UserFiltersInfo UserFiltersInfo
        {
            get { return _userFiltersInfo; }
            set { _userFiltersInfo = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets source logout.
        /// </summary>
        /// <value>The source logout.</value>
        public string SourceLogOut
        {
            // SourceLogOut and UserIdentity are set only through their properties and start null.
            get { return _sourceLogout; }
            set { _sourceLogout = value; }
        }

        public string UserIdentity
        {
            get { return this._userIdentity; }
            set { this._userIdentity = value; }
        }

        #endregion        

        #region Constructors

        /// <summary>
        /// Leaves every member null.
        /// </summary>
        public UserParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserParameters" /> class.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userFullName">Full name of the user.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="userFiltersInfo">The user filters information.</param>
        public UserParameters(string userName, string userFullName, string domain, UserFiltersInfo userFiltersInfo)
        {
            this.UserName = userName;
            this.UserFullName = userFullName;
            this.Domain = domain;
            // The filter object is stored by reference, not copied.
            this.UserFiltersInfo = userFiltersInfo;
        }
        #endregion
    }
}
