/*
 * Reads security configuration through the inherited persistence manager.
 * GetAllAuthorizationObjectTypes loads the object types and fills each one by calling
 * GetAuthorizationConfigurations. That method links every configuration back to its type and loads
 * the configuration's group and role rows. A full load therefore runs one query for the types, one
 * per type, and two more per configuration. The other methods each run a single query and return
 * its rows as they come.
 */
using Prirenor.BusinessEntities.Globalization;
using Prirenor.BusinessEntities.Security;
using Prirenor.Persistence;
using System.Collections.Generic;

namespace Prirenor.DataServices.Security
{
    /// <summary>
    /// SecurityDataFacade Class
    /// </summary>
    public sealed class SecurityDataFacade : BaseDataFacade
    {
        internal SecurityDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext)
        {
        }

        public List<AuthorizationObjectType> GetAllAuthorizationObjectTypes()
        {
            List<AuthorizationObjectType> authorizationObjectTypes = _persistenceManager.Query<AuthorizationObjectType>(string.Empty);
            foreach (AuthorizationObjectType authorizationObjectType in authorizationObjectTypes)
            {
                // Replaces whatever the type held with a freshly queried list, so the type object
                // ends up carrying its whole configuration tree.
                authorizationObjectType.AuthorizationConfigurations = GetAuthorizationConfigurations(authorizationObjectType);
            }
            return authorizationObjectTypes;
        }

        public List<AuthorizationConfiguration> GetAuthorizationConfigurations(AuthorizationObjectType authorizationObjectType)
        {

            // The filter is built by concatenating the type's Id into the condition text, and
            // configurations are matched on their ObjectType column.
            List<AuthorizationConfiguration> authorizationConfigurations = _persistenceManager.Query<AuthorizationConfiguration>("ObjectType = " + authorizationObjectType.Id);
            foreach (AuthorizationConfiguration authorizationConfiguration in authorizationConfigurations)
            {
                // Points each configuration at the same instance passed in, not at a reloaded
                // copy.
                authorizationConfiguration.AuthorizationObjectType = authorizationObjectType;
                authorizationConfiguration.AuthorizationConfigurationGroups = _persistenceManager.Query<AuthorizationConfigurationGroup>("IdAuthorizationConfiguration = " + authorizationConfiguration.Id);
                authorizationConfiguration.AuthorizationConfigurationRoles = _persistenceManager.Query<AuthorizationConfigurationRole>("IdAuthorizationConfiguration = " + authorizationConfiguration.Id);
            }
            return authorizationConfigurations;
        }

        public List<LocalizationAuthoption> GetAllAuthoption()
        {
            // The 1=1 condition holds for every row, so all rows of the table are returned.
            return _persistenceManager.Query<LocalizationAuthoption>("1=1");
        }

        public List<LocalizationAuthenticationtype> GetAllAuthenticationtype()
        {
            return _persistenceManager.Query<LocalizationAuthenticationtype>("1=1");
        }

        public List<LocalizationAuthenticationsubtype> GetAllAuthenticationsubtype()
        {
            return _persistenceManager.Query<LocalizationAuthenticationsubtype>("1=1");
        }

        public List<AuthorizationConfigurationGroup> GetAllAuthorizationConfigurationGroups()
        {
            return _persistenceManager.Query<AuthorizationConfigurationGroup>(string.Empty);
        }
    }
}
