using System;

namespace PrireNor.Render.JQuery.Model.Request
{
    using PrireNor.Authentication;
    using Prirenor.MD.BusinessEntities.Forms;

    /// <summary>
    /// Request Info with the necessary information for load User Preferences form
    /// </summary>
    [Serializable]
    public class UserPreferencesFormRequestInfo : RequestInfo
    {
        /// <summary>
        /// Id of the UserPreferencesForm
        /// </summary>
        private int _idUserPreferencesForm;

        /// <summary>
        /// The UserPreferencesForm
        /// </summary>
        private Form _userPreferencesForm;
        #region Public Properties
        /// <summary>
        /// Gets or sets the id of the UserPreferencesForm
        /// </summary>
        public int IdUserPreferencesForm
        {
            get
            {
                return _idUserPreferencesForm;
            }

            set
            {
                _idUserPreferencesForm = value;
            }
        }

        /// <summary>
        /// Gets or sets the UserPreferencesForm
        /// </summary>
        public Form UserPreferencesForm
        {
            get
            {
                return _userPreferencesForm;
            }

            set
            {
                _userPreferencesForm = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesFormRequestInfo"/> class.
        /// </summary>
        /// <param name="credential">The settings credentials.</param>
        public UserPreferencesFormRequestInfo(CCredential credential) : base(credential)
        {
        }
    }

    /// <summary>
    /// Builder to UserPreferencesFormRequestInfo
    /// </summary>
    internal class UserPreferencesFormRequestInfoBuilder : RequestInfoBuilder
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserPreferencesFormRequestInfoBuilder"/> class.
        /// </summary>
        /// <param name="type">Type of the context</param>
        /// <param name="action">Requested action</param>
        public UserPreferencesFormRequestInfoBuilder(ContextType type, Actions action) : base(type, action)
        {
        }

        /// <summary>
        /// Create request info object
        /// </summary>
        /// <param name="credential">User Credentials</param>
        protected override void CreateRequestInfo(CCredential credential)
        {
            this.RequestInfo = new UserPreferencesFormRequestInfo(credential);
        }

        /// <summary>
        /// Build request info object elements
        /// </summary>
        protected override void BuildRequestInfo()
        {
            var UserPreferencesFormRequestInfo = (UserPreferencesFormRequestInfo)this.RequestInfo;
            // -1 is set every time; this builder reads no id from the context values.
            UserPreferencesFormRequestInfo.IdUserPreferencesForm = -1;
        }
    }
}
