namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Carries a password and three independent status flags; nothing here rules out combinations
    /// such as Enabled and Locked both true.
    /// </summary>
    public class AuthenticationInfoParameters
    {
		#region Fields
        private string _password;
        /// <summary>
        /// With the parameterless constructor all three flags are false, which describes a
        /// disabled, unexpired, unlocked account.
        /// </summary>
        private bool _enabled;
        private bool _expired;
        private bool _locked;
        #endregion

        #region Properties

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
        /// Gets or sets a value indicating whether this <see cref="AuthenticationInfoParameters"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AuthenticationInfoParameters"/> is expired.
        /// </summary>
        /// <value><c>true</c> if expired; otherwise, <c>false</c>.</value>
        public bool Expired
        {
            get { return _expired; }
            set { _expired = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AuthenticationInfoParameters"/> is locked.
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationInfoParameters"/> class.
        /// </summary>
        public AuthenticationInfoParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AuthenticationInfoParameters"/> class.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="enabled">If set to true, the user is enabled; otherwise, disabled.</param>
        /// <param name="expired">If set to true, the user is expired; otherwise, ready  to use.</param>
        /// <param name="locked">If set to true, the user is locked; otherwise, ready  to use.</param>
        public AuthenticationInfoParameters(string password, bool enabled, bool expired, bool locked)
        {
            // The password is stored as given, without any check for null or empty.
            this.Password = password;
            this.Enabled = enabled;
            this.Expired = expired;
            this.Locked = locked;            
        }
        #endregion
    }
}
