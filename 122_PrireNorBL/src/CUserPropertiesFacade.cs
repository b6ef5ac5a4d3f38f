using System;
using PrireNor.Defs.BL.Organization.UserProperty;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the user properties (042's CSite.oBLUserProperties).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
    /// </summary>
    public class CUserPropertiesFacade : IUserPropertiesFacade
    {
        public CUserPropertiesTO GetUserPropertiesForUser(int iIdUSer)
        {
            throw new NotImplementedException();
        }

        public CUserPropertiesTO GetUserPropertiesForNewUser()
        {
            throw new NotImplementedException();
        }

        public void UpdateUserProperties(int iIdUser, CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger)
        {
            throw new NotImplementedException();
        }

        public CUserPropertiesValuesTO AddRelatedEntityToMultMult(int iIdUser, int iIdUserProperty, int iIdAddEntityInstance, int idAdminUser)
        {
            throw new NotImplementedException();
        }

        public CUserPropertiesValuesTO RemoveRelatedEntityFromMultMult(int iIdUser, int iIdUserProperty, int iIdRemoveEntityInstance, int idAdminUser)
        {
            throw new NotImplementedException();
        }

        public int CreateUserPropertiesForNewUser(CUserPropertiesValuesTO oUserPropertyValues, int iIdAdmonUserChanger)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
