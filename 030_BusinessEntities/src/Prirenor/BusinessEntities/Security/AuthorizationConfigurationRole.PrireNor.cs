/*
 * LINQ to SQL entity for BAAUTHCONFIGURATIONROLE rows. It mirrors the group variant but targets a
 * Role instead of a UserGroup. Its IdAuthorizationConfiguration is matched by the parent's
 * AuthorizationConfigurationRoles association, and IdRole resolves the Role association.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

using PrireNor.BusinessEntities.Organization;

namespace PrireNor.BusinessEntities.Security
{
	[Table(Name = "BAAUTHCONFIGURATIONROLE")]
	public class AuthorizationConfigurationRole
	{
		#region Private Attributes

		private int _id;
		private int _idAuthorizationConfiguration;
		private int _idRole;
		private bool _allow;
		private System.Guid _guid;
		private MetadataDeploymentState _deploymentState;
		private AuthorizationConfiguration _authorizationConfiguration;
		private Role _role;

		#endregion

		#region Public Properties

		[Column(Name = "idBAAuthConfigurationRole", IsDbGenerated = true, IsPrimaryKey = true)]
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		[Column(Name = "idBAAuthConfiguration")]
		public int IdAuthorizationConfiguration
		{
			get
			{
				return _idAuthorizationConfiguration;
			}
			set
			{
				_idAuthorizationConfiguration = value;
			}
		}

		/// <summary>
		/// This plain int keys the Role association below. An unset value is stored as 0, not NULL.
		/// </summary>
		[Column(Name = "idRole")]
		public int IdRole
		{
			get
			{
				return _idRole;
			}
			set
			{
				_idRole = value;
			}
		}

		/// <summary>
		/// Defaults to false on a new instance, so a role row saved without setting it carries
		/// false.
		/// </summary>
		[Column(Name = "authConfigRoleAllow")]
		public bool Allow
		{
			get
			{
				return _allow;
			}
			set
			{
				_allow = value;
			}
		}

		[Column(Name = "guidBAAuthConfigurationRole")]
		public System.Guid Guid
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}

		[Column(Name = "dplyBAAuthConfigurationRole")]
		public MetadataDeploymentState DeploymentState
		{
			get
			{
				return _deploymentState;
			}
			set
			{
				_deploymentState = value;
			}
		}

		/// <summary>
		/// Assigning this object leaves IdAuthorizationConfiguration unchanged. To move the row to
		/// another configuration, update both.
		/// </summary>
		[Association(ThisKey = "IdAuthorizationConfiguration", OtherKey = "Id")]
		public AuthorizationConfiguration AuthorizationConfiguration
		{
			get
			{
				return _authorizationConfiguration;
			}
			set
			{
				_authorizationConfiguration = value;
			}
		}

		[Association(ThisKey = "IdRole", OtherKey = "Id")]
		public Role Role
		{
			get
			{
				return _role;
			}
			set
			{
				_role = value;
			}
		}

		#endregion
	}
}
