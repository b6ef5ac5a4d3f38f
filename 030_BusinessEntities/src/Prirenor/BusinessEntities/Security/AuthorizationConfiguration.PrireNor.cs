/*
 * LINQ to SQL entity for BAAUTHCONFIGURATION rows. Each row ties a permission type to an object
 * given by its type and id. Group and role child rows point back to it through their
 * IdAuthorizationConfiguration column. The ObjectType column also serves as the key of the
 * AuthorizationObjectType association.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Security
{
	[Table(Name = "BAAUTHCONFIGURATION")]
	public class AuthorizationConfiguration
	{
		#region Private Attributes

		private int _id;
		private int _objectType;
		private int _objectId;
		private int _permissionType;
		private System.Guid _guid;
		private MetadataDeploymentState _deploymentState;
		private AuthorizationObjectType _authorizationObjectType;
		
		/// <summary>
		/// Both lists stay null until something assigns them; nothing in this class creates an
		/// empty list.
		/// </summary>
		private List<AuthorizationConfigurationGroup> _authorizationConfigurationGroups;
		private List<AuthorizationConfigurationRole> _authorizationConfigurationRoles;

		#endregion

		#region Public Properties

		[Column(Name = "idBAAuthConfiguration", IsDbGenerated = true, IsPrimaryKey = true)]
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

		[Column(Name = "authConfigObjectType")]
		public int ObjectType
		{
			get
			{
				return _objectType;
			}
			set
			{
				_objectType = value;
			}
		}

		[Column(Name = "authConfigObjectId")]
		public int ObjectId
		{
			get
			{
				return _objectId;
			}
			set
			{
				_objectId = value;
			}
		}

		[Column(Name = "authConfigPermissionType")]
		public int PermissionType
		{
			get
			{
				return _permissionType;
			}
			set
			{
				_permissionType = value;
			}
		}

		[Column(Name = "guidBAAuthConfiguration")]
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

		[Column(Name = "dplyBAAuthConfiguration")]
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
		/// Only OtherKey is given, so LINQ to SQL matches each child's IdAuthorizationConfiguration
		/// against this entity's primary key, Id.
		/// </summary>
		[Association(OtherKey="IdAuthorizationConfiguration")]
		public List<AuthorizationConfigurationGroup> AuthorizationConfigurationGroups
		{
			get
			{
				return _authorizationConfigurationGroups;
			}
			set
			{
				_authorizationConfigurationGroups = value;
			}
		}

		[Association(OtherKey = "IdAuthorizationConfiguration")]
		public List<AuthorizationConfigurationRole> AuthorizationConfigurationRoles
		{
			get
			{
				return _authorizationConfigurationRoles;
			}
			set
			{
				_authorizationConfigurationRoles = value;
			}
		}

		/// <summary>
		/// ObjectType is both a plain column and the key of this association. Changing the integer
		/// does not replace the object held here, and assigning a new object does not change the
		/// integer.
		/// </summary>
		[Association(ThisKey = "ObjectType", OtherKey = "Id")]
		public AuthorizationObjectType AuthorizationObjectType
		{
			get
			{
				return _authorizationObjectType;
			}
			set
			{
				_authorizationObjectType = value;
			}
		}

		#endregion
	}
}
