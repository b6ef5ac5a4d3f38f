/*
 * Maps one row of BAAUTHCONFIGURATION, which ties a permission type to an object named by an
 * object-type id and an object id. Each row links to the group and role rows that carry the
 * per-group and per-role Allow flags. Those rows point back through their
 * IdAuthorizationConfiguration column, and ObjectType doubles as the foreign key to
 * AuthorizationObjectType. Each row also carries a Guid and a deployment state column. All links
 * are LINQ to SQL associations resolved from the key members, so the integer ids must stay
 * consistent with the related rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Collections.Generic;

namespace Prirenor.BusinessEntities.Security
{
    #region BAAUTHCONFIGURATION

    [global::System.Data.Linq.Mapping.TableAttribute(Name = "BAAUTHCONFIGURATION")]
    public class AuthorizationConfiguration
    {

        #region Declarations

        private int _id;

        private int _objectType;

        private int _objectId;

        private int _permissionType;

        private System.Guid _guid;

        private MetadataState _deploymentState;

        private AuthorizationObjectType _authorizationObjectType;

        private List<AuthorizationConfigurationGroup> _authorizationConfigurationGroups;

        private List<AuthorizationConfigurationRole> _authorizationConfigurationRoles;

        #endregion

        #region Properties

        /// <summary>
        /// Database-generated; after insert LINQ to SQL writes the new key here. The group and role
        /// associations below match against this value.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAAuthConfiguration", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Also the ThisKey of the AuthorizationObjectType association, so its value must equal an
        /// AuthorizationObjectType.Id for that reference to resolve.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authConfigObjectType")]
        public int ObjectType
        {
            get
            {
                return this._objectType;
            }
            set
            {
                this._objectType = value;
            }
        }

        /// <summary>
        /// No association is declared for this id, so resolving it to a row is left to the caller.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authConfigObjectId")]
        public int ObjectId
        {
            get
            {
                return this._objectId;
            }
            set
            {
                this._objectId = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authConfigPermissionType")]
        public int PermissionType
        {
            get
            {
                return this._permissionType;
            }
            set
            {
                this._permissionType = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBAAuthConfiguration")]
        public System.Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBAAuthConfiguration")]
        public MetadataState DeploymentState
        {
            get
            {
                return this._deploymentState;
            }
            set
            {
                this._deploymentState = value;
            }
        }

        #endregion

        #region Associations

        /// <summary>
        /// With only OtherKey given, LINQ to SQL matches each group's IdAuthorizationConfiguration
        /// against this type's primary key, Id.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(OtherKey = "IdAuthorizationConfiguration")]
        public List<AuthorizationConfigurationGroup> AuthorizationConfigurationGroups
        {
            get
            {
                return this._authorizationConfigurationGroups;
            }
            set
            {
                this._authorizationConfigurationGroups = value;
            }
        }

        /// <summary>
        /// Keyed the same way as the groups list, over AuthorizationConfigurationRole rows.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(OtherKey = "IdAuthorizationConfiguration")]
        public List<AuthorizationConfigurationRole> AuthorizationConfigurationRoles
        {
            get
            {
                return this._authorizationConfigurationRoles;
            }
            set
            {
                this._authorizationConfigurationRoles = value;
            }
        }

        /// <summary>
        /// Matches ObjectType against AuthorizationObjectType.Id. The reverse side is
        /// AuthorizationObjectType.AuthorizationConfigurations, keyed on ObjectType.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(ThisKey = "ObjectType", OtherKey = "Id")]
        public AuthorizationObjectType AuthorizationObjectType
        {
            get
            {
                return this._authorizationObjectType;
            }
            set
            {
                this._authorizationObjectType = value;
            }
        }

        #endregion
    }

    #endregion
}
