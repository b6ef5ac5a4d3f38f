using PrireNor.Cache;
using PrireNor.Defs;

namespace PrireNor.Authorization {
	public class CUserAuthorizationManager {
		/// <summary>
		/// Created lazily without a lock, so two threads can each build an instance; the instance
		/// holds no state.
		/// </summary>
		static CUserAuthorizationManager m_oUserAuthorizationManager;
		public CUserAuthorizationManager() {
		}
		
		//Static method that only creates once the instance
		public static CUserAuthorizationManager GetUserAuthorizationManager() {
			if (m_oUserAuthorizationManager == null)
				m_oUserAuthorizationManager = new CUserAuthorizationManager();
			return m_oUserAuthorizationManager;
		}


		/// <summary>
		/// Returns the user authorization object
		/// </summary>
		/// <remarks>
		/// The user authorization object is used to extract the to check the authorization data
		/// </remarks>
		/// <param name="oCredential">Credentials to identify the user</param>
		/// <returns>User authorization object to extract the authorization data</returns>
		public UserAuthorization GetUserAuthorization(ICredential oCredential)
		{
		    UserAuthorization oUserAuthorization;
		    int iUser = oCredential.UserId;
		    var cache = CCacheManager.GlobalCache;
		    // One UserAuthorization per user ID is kept in the global cache and shared by every
		    // later call for that user.
		    oUserAuthorization = (UserAuthorization)cache.GetData("UAUTH", iUser.ToString());

		    if (oUserAuthorization == null)
		    {
		        // Built only from the first credential seen for this user; later credentials for
		        // the same user get the cached object.
		        oUserAuthorization = new UserAuthorization(oCredential);
		        cache.Add("UAUTH", iUser.ToString(), oUserAuthorization);
		    }
		    return oUserAuthorization;
		}
	}
}
