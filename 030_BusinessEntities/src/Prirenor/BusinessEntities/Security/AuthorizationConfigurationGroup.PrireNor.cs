/*
 * LINQ to SQL entity for BAAUTHCONFIGURATIONGROUP rows. Each row carries an Allow flag for one
 * user group under one authorization configuration. IdAuthorizationConfiguration is the key that
 * the parent's AuthorizationConfigurationGroups association matches. IdUserGroup links to the
 * UserGroup row.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

using PrireNor.BusinessEntities.Organization;

namespace PrireNor.BusinessEntities.Security
{
	[Table(Name = "BAAUTHCONFIGURATIONGROUP")]
	public class AuthorizationConfigurationGroup
	{
		#region Private Attributes

		private int _id;
		private int _idAuthorizationConfiguration;
		private int _idUserGroup;
		private bool _allow;
		private System.Guid _guid;
		private MetadataDeploymentState _deploymentState;
		private AuthorizationConfiguration _authorizationConfiguration;
		private UserGroup _userGroup;

		#endregion

		#region Public Properties

		[Column(Name = "idBAAuthConfigurationGroup", IsDbGenerated = true, IsPrimaryKey = true)]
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

		/// <summary>
		/// This is a non-nullable int, so a row whose value was never set is stored with 0.
		/// </summary>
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

		[Column(Name = "idBAUserGroup")]
		public int IdUserGroup
		{
			get
			{
				return _idUserGroup;
			}
			set
			{
				_idUserGroup = value;
			}
		}

		/// <summary>
		/// A new instance starts at false. A row added without setting this flag is stored with
		/// false.
		/// </summary>
		[Column(Name = "authConfigGroupAllow")]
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

		[Column(Name = "guidBAAuthConfigurationGroup")]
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

		[Column(Name = "dplyBAAuthConfigurationGroup")]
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
		/// This back-reference is set independently of IdAuthorizationConfiguration, and neither
		/// one updates the other.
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

		[Association(ThisKey = "IdUserGroup", OtherKey = "Id")]
		public UserGroup UserGroup
		{
			get
			{
				return _userGroup;
			}
			set
			{
				_userGroup = value;
			}
		}

		#endregion
	}
}
