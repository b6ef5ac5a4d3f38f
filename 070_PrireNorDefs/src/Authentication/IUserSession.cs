namespace PrireNor.Defs.Authentication
{
	/// <summary>
	/// User
	/// </summary>
	public interface IUserSession
	{
        /// <summary>
        /// Has the user id session
        /// </summary>
        string IdSession
        {
            // Identifies the session.
            get;
        }

        /// <summary>
        /// Return the user credential information
        /// </summary>
        ICredential credential
        {
            // The authenticated user for the session.
            get;
        }
        
	}
}
