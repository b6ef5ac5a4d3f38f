namespace PrireNor.Web.Services.Rest.UserHandler.Model.ValueObject
{
    /// <summary>
    /// Holds the subject, body and recipient of a notification e-mail, plus an optional password.
    /// </summary>
    public class EmailAuthenticationData
    {
        #region Fields
        private string _subject;
        private string _body;
        private string _eMailTo;
        /// <summary>
        /// Set only through its property; the three-argument constructor leaves it null.
        /// </summary>
        private string _password;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the subject.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        /// <summary>
        /// Gets or sets the body.
        /// </summary>
        /// <value>The body.</value>
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        /// <summary>
        /// Gets or sets the E mail to.
        /// </summary>
        /// <value>The E mail.</value>
        public string EMailTo
        {
            get { return _eMailTo; }
            set { _eMailTo = value; }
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
        #endregion

        #region Constructors
        public EmailAuthenticationData()
        {
        }

        public EmailAuthenticationData(string subject, string body, string eMailTo)
        {
            // Subject, body and recipient are stored as given, without any check; Password keeps
            // its null default.
            this.Subject = subject;
            this.Body = body;
            this.EMailTo = eMailTo;
        }
        #endregion
    }
}
