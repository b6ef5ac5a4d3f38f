/*
 * Pairs a session identifier with the credential of the user it belongs to. Both are fixed at
 * construction and exposed read-only through IUserSession.
 */
using PrireNor.Defs;
using PrireNor.Defs.Authentication;

namespace PrireNor.Authentication
{
    public class UserSession : IUserSession
    {
        #region Variables
        private string _idSession;
        private ICredential _credential;
        #endregion

        #region Properties
        public string IdSession { get { return _idSession; } }
        public ICredential credential { get { return _credential; } }
        #endregion

        #region Constructor
        /// <summary>
        /// Both values are stored as given, with no null or format check.
        /// </summary>
        public UserSession(string idSession, ICredential credential)
        {
            _idSession = idSession;
            _credential = credential;
        }
        #endregion
    }
}
