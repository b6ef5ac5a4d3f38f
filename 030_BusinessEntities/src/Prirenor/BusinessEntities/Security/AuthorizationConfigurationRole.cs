/*
 * Maps one row of BAAUTHCONFIGURATIONROLE, the role counterpart of
 * AuthorizationConfigurationGroup: an Allow flag for one role under one
 * AuthorizationConfiguration, with a Guid and a deployment state. Unlike the group row it declares
 * two associations. One leads back to the configuration through IdAuthorizationConfiguration, the
 * other to the role entity through IdRole.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Security
{
    #region BAAUTHCONFIGURATIONROLE

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BAAUTHCONFIGURATIONROLE")]
    public class AuthorizationConfigurationRole
	{
        #region Declarations

        private int _id;

        private int _idAuthorizationConfiguration;

        private int _idRole;

        private bool _allow;

        private System.Guid _guid;

        private MetadataState _deploymentState;

        private AuthorizationConfiguration _authorizationConfiguration;

        private Prirenor.BusinessEntities.Organization.Role _role;

        #endregion

        #region Properties

        /// <summary>
        /// Database-generated; LINQ to SQL writes the new key back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAAuthConfigurationRole", IsPrimaryKey = true, IsDbGenerated = true)]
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
        /// The foreign key the parent's AuthorizationConfigurationRoles list matches on. It must
        /// equal an existing AuthorizationConfiguration.Id for both directions to resolve.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAAuthConfiguration")]
        public int IdAuthorizationConfiguration
        {
            get
            {
                return this._idAuthorizationConfiguration;
            }
            set
            {
                this._idAuthorizationConfiguration = value;
            }
        }

        /// <summary>
        /// Also the ThisKey of the Role association, so it has to match the Id member of a
        /// Prirenor.BusinessEntities.Organization.Role row.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idRole")]
        public int IdRole
        {
            get
            {
                return this._idRole;
            }
            set
            {
                this._idRole = value;
            }
        }

        /// <summary>
        /// Kept per row, so one configuration can allow one role and not another.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authConfigRoleAllow")]
        public bool Allow
        {
            get
            {
                return this._allow;
            }
            set
            {
                this._allow = value;
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBAAuthConfigurationRole")]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBAAuthConfigurationRole")]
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
        /// Matches IdAuthorizationConfiguration to AuthorizationConfiguration.Id, mirroring the
        /// parent's OtherKey-only mapping.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(ThisKey = "IdAuthorizationConfiguration", OtherKey = "Id")]
        public AuthorizationConfiguration AuthorizationConfiguration
        {
            get
            {
                return this._authorizationConfiguration;
            }
            set
            {
                this._authorizationConfiguration = value;
            }
        }

        /// <summary>
        /// Matches IdRole to the Role type's Id member. The setter stores whatever Role instance is
        /// assigned without comparing it to IdRole.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(ThisKey = "IdRole", OtherKey = "Id")]
        public Prirenor.BusinessEntities.Organization.Role Role
        {
            get
            {
                return this._role;
            }
            set
            {
                this._role = value;
            }
        }

		#endregion
	}

	#endregion
}
