using System.Collections.Generic;
using Vision.Persistence;
using PrireNor.BusinessEntities.Security;

namespace PrireNor.DataServices.Security
{
	/// <summary>
	/// Facade for reading authorization object types together with their configurations, groups and
	/// roles.
	/// </summary>
	public sealed class SecurityDataFacade : BaseDataFacade
	{
		#region Constructor
		internal SecurityDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
			: base(persistenceManager, parentDataContext)
		{
		}
		#endregion

		#region Load Methods
		/// <summary>
		/// Returns all authorization object types.
		/// </summary>
		/// <returns>All authorization object types,
		/// including associated authorization configurations</returns>
		public List<AuthorizationObjectType> GetAllAuthorizationObjectTypes()
		{
			// Note: Object Types and their configurations are queried independently because
			// we must return the object type and it's versions in the same object graph.
			List<AuthorizationObjectType> authorizationObjectTypes = _persistenceManager.Query<AuthorizationObjectType>(string.Empty);

			// Fills each type's configurations, which means one query per type and three more per
			// configuration.
			foreach (AuthorizationObjectType authorizationObjectType in authorizationObjectTypes)
			{
			authorizationObjectType.AuthorizationConfigurations = GetAuthorizationConfigurations(authorizationObjectType);
			}

			return authorizationObjectTypes;
		}

		/// <summary>
		/// Returns all authorization configurations for a given type.
		/// </summary>
		/// <param name="authorizationObjectType">Authorization Object Type model object</param>
		/// <returns>List with all authorization configurations for a given type</returns>
		public List<AuthorizationConfiguration> GetAuthorizationConfigurations(AuthorizationObjectType authorizationObjectType)
		{
			// Returns an empty list when the type has no configurations.
			List<AuthorizationConfiguration> authorizationConfigurations =
				_persistenceManager.Query<AuthorizationConfiguration>("ObjectType = " + authorizationObjectType.Id);

			foreach (AuthorizationConfiguration authorizationConfiguration in authorizationConfigurations)
			{
				// Each configuration is pointed back at the same type instance it was loaded
				// through, rather than at a separately loaded copy.
				authorizationConfiguration.AuthorizationObjectType = authorizationObjectType;
				// Groups and roles are loaded separately for each configuration, so every
				// configuration costs two extra queries.
				authorizationConfiguration.AuthorizationConfigurationGroups  = _persistenceManager.Query<AuthorizationConfigurationGroup>("IdAuthorizationConfiguration = " + authorizationConfiguration.Id);
				authorizationConfiguration.AuthorizationConfigurationRoles = _persistenceManager.Query<AuthorizationConfigurationRole>("IdAuthorizationConfiguration = " + authorizationConfiguration.Id);
			}

			return authorizationConfigurations;
		}

		/// <summary>
		/// Returns all authorization configuration groups
		/// </summary>
		/// <returns>all authorization configuration groups</returns>
		public List<AuthorizationConfigurationGroup> GetAllAuthorizationConfigurationGroups()
		{
			return _persistenceManager.Query<AuthorizationConfigurationGroup>(string.Empty);
		}
		#endregion
	}
}
