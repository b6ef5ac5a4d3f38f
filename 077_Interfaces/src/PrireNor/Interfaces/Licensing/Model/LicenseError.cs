namespace Prirenor.Interfaces.Licensing.Model
{    
    /// <summary>
    /// Posibles errors when licensing validation
    /// </summary>
    public enum LicenseError
    {
        /// <summary>
        /// No explicit values, so members number from 0 in declaration order and UnauthorizedAccess
        /// is 0. Inserting or reordering members changes the numbers of the members that follow.
        /// </summary>
        UnauthorizedAccess,

        /// <summary>
        /// Master node does no exists in a cluster environment
        /// </summary>
    	MasterNodeNotExists, 

        /// <summary>
        /// Node in cluster is not registered
        /// </summary>
    	NodeInFarmNodeNotRegistrated, 

        /// <summary>
        /// Expiration date passed
        /// </summary>
    	Expired,

        /// <summary>
        /// Too manay users
        /// </summary>
    	UserLimitExcedeed, 

        /// <summary>
        /// Too manay process
        /// </summary>
        ProcessLimitExcedeed, 
    }
}
