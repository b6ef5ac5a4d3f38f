using PrireNor.Authentication;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Controller;
using PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject;
using Prirenor.Interfaces.AuthLog;
using System;
using System.Globalization;
using System.Web;
using Prirenor.MD.BusinessEntities.Security;
using PaginationInfo = PrireNor.Web.Services.Rest.Base.ValueObject.PaginationInfo;

namespace PrireNor.Web.Services.Rest.UserHandler.Model.Request
{
    /// <summary>
    /// User handler request information.
    /// </summary>
    public class UserHandlerRequestInfo : BaseRequestInfo
    {
        #region Fields
        /// <summary>
        /// Set by the constructor; the public setter still allows it to be replaced afterwards.
        /// </summary>
        private UserHandlerActions _action;
        /// <summary>
        /// Value-type identifiers default to 0 and Guid.Empty, so a handler cannot tell an
        /// identifier that was not sent from one sent as zero or empty.
        /// </summary>
        private int _idUser;
        private Guid _idGroup;
        private UserParameters _userParameters;
        private UserFiltersInfo _userFiltersInfo;
        private AuthLogParameters _authLogParams;
        private PaginationInfo _pagInfo;
        private int _idWfClass;
        private AuthenticationInfoParameters _authInfo;
        /// <summary>
        /// Profile name and profile id are stored separately; nothing here keeps them consistent.
        /// </summary>
        private string _profileName;
        /// <summary>
        /// Defaults to the zero value of the enumeration when never assigned.
        /// </summary>
        private AuthorizationObjectType _authType;
        private Guid _idProfile;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public UserHandlerActions Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Gets or sets the user parameters.
        /// </summary>
        /// <value>The user parameters.</value>
        public UserParameters UserParameters
        {
            get { return _userParameters; }
            set { _userParameters = value; }
        }        

        /// <summary>
        /// Gets or sets the id user.
        /// </summary>
        /// <value>The id user.</value>
        public int IdUser
        {
            get { return _idUser; }
            set { _idUser = value; }
        }

        /// <summary>
        /// Gets or sets the id wf class.
        /// </summary>
        /// <value>The id wf class.</value>
        public int IdWfClass
        {
            get { return _idWfClass; }
            set { _idWfClass = value; }
        }

        /// <summary>
        /// Gets or sets the id group. 
        /// </summary>
        /// <value>The id group.</value>
        public Guid IdGroup
        {
            get { return _idGroup; }
            set { _idGroup = value; }
        }

        /// <summary>
        /// Gets or sets the authentication log parameters.
        /// </summary>
        /// <value>The auth log params.</value>
        public AuthLogParameters AuthLogParams
        {
            get { return _authLogParams; }
            set { _authLogParams = value; }
        }

        /// <summary>
        /// Gets or sets the pagination information.
        /// </summary>
        /// <value>The pag info.</value>
        public PaginationInfo PagInfo
        {
            // Stays null unless assigned, so readers of paged results must check it first.
            get { return _pagInfo; }
            set { _pagInfo = value; }
        }

        /// <summary>
        /// Gets or sets the authentication info params.
        /// </summary>
        /// <value>The auth info.</value>
        public AuthenticationInfoParameters AuthInfo
        {
            // Carries a password and status flags; it is returned as stored, without copying.
            get { return _authInfo; }
            set { _authInfo = value; }
        }

        /// <summary>
        /// Gets or sets the name of the profile.
        /// </summary>
        /// <value>The name of the profile.</value>
        public string ProfileName
        {
            get { return _profileName; }
            set { _profileName = value; }
        }

        /// <summary>
        /// Gets or sets the type of the auth.
        /// </summary>
        /// <value>The type of the auth.</value>
        public AuthorizationObjectType AuthType
        {
            get { return _authType; }
            set { _authType = value; }
        }

        /// <summary>
        /// Gets or sets the id profile.
        /// </summary>
        /// <value>The id profile.</value>
        public Guid IdProfile
        {
            get { return _idProfile; }
            set { _idProfile = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserHandlerRequestInfo" /> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="i18nLocale">The internationalize locale.</param>
        /// <param name="action">The action.</param>
        public UserHandlerRequestInfo(HttpContext context, CCredential credential, CultureInfo i18nLocale, UserHandlerActions action)
            : base(context, credential, i18nLocale)
        {
            // Only the action is stored here; context, credential and locale go to
            // BaseRequestInfo, and every other member keeps its default until the caller assigns
            // it.
            _action = action;
        }
        #endregion
    }
}
