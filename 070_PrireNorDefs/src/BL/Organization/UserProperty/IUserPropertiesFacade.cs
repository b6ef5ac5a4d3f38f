using System;

namespace PrireNor.Defs.BL.Organization.UserProperty
{
    /// <summary>
    /// Interface to define all logic to manage user properties
    /// </summary>
    public interface IUserPropertiesFacade : System.IDisposable
    {		
        /// <summary>
        /// Gets all user properties
        /// </summary>
        /// <param name="iIdUSer">User ID</param>
        /// <returns>CUserPropertiesTO objeto. It can be null</returns>
        CUserPropertiesTO GetUserPropertiesForUser(int iIdUSer);
			
        /// <summary>
        /// Gets user properties to create as new user
        /// </summary>
        /// <returns>CUserPropertiesTO objeto. It can be null</returns>
        CUserPropertiesTO GetUserPropertiesForNewUser();			

        /// <summary>
        /// Update the properties related to the user
        /// </summary>
        /// <param name="iIdUser">User ID</param>
        /// <param name="oUserPropertyValues">The user properties values. A user property values object</param>
        /// <param name="iIdAdmonUserChanger">The admon user changer ID </param>
        void UpdateUserProperties(int iIdUser, CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger);

        /// <summary>
        /// gets if the user properities values
        /// </summary>
        /// <param name="iIdUser">User ID</param>
        /// <param name="iIdUserProperty">User property ID</param>
        /// <param name="iIdAddEntityInstance">Entity instance ID</param>
        /// <param name="idAdminUser">ID admin user</param>
        /// <returns>CUserPropertiesValuesTO object</returns>
        CUserPropertiesValuesTO AddRelatedEntityToMultMult(int iIdUser, int iIdUserProperty, int iIdAddEntityInstance, int idAdminUser);

        /// <summary>
        /// gets the user properties values
        /// </summary>
        /// <param name="iIdUser">User ID</param>
        /// <param name="iIdUserProperty">User property ID</param>
        /// <param name="iIdRemoveEntityInstance">entity instance ID</param>
        /// <param name="idAdminUser">ID admin user</param>
        /// <returns>CUserPropertiesValuesTO object with the values</returns>
        CUserPropertiesValuesTO RemoveRelatedEntityFromMultMult(int iIdUser, int iIdUserProperty, int iIdRemoveEntityInstance, int idAdminUser);

        /// <summary>
        /// Create user properties for a new user
        /// </summary>
        /// <param name="oUserPropertyValues">The user properties values object</param>
        /// <param name="iIdAdmonUserChanger">The admon user changer ID</param>
        /// <returns>The user ID created</returns>
        int CreateUserPropertiesForNewUser(CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger);

    }
}
