/*
 * Maps one row of BAAUTHCONFIGURATIONGROUP: an Allow flag for one user group under one
 * AuthorizationConfiguration, plus a Guid and a deployment state. IdAuthorizationConfiguration is
 * the foreign key through which both sides resolve: the parent's AuthorizationConfigurationGroups
 * list and this row's AuthorizationConfiguration reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Security
{
	#region BAAUTHCONFIGURATIONGROUP

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "BAAUTHCONFIGURATIONGROUP")]
    public class AuthorizationConfigurationGroup
	{
		#region Declarations

        private int _id;

        private int _idAuthorizationConfiguration;

        private int _idUserGroup;

        private bool _allow;

        private System.Guid _guid;

        private MetadataState _deploymentState;

        private AuthorizationConfiguration _authorizationConfiguration;

		#endregion

		#region Properties

        /// <summary>
        /// Filled by the database on insert and copied back by LINQ to SQL. It is not used by any
        /// association.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAAuthConfigurationGroup", IsPrimaryKey = true, IsDbGenerated = true)]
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
        /// Must hold the Id of an existing AuthorizationConfiguration for either side of the
        /// association to find this row. Its column name, idBAAuthConfiguration, is the parent's
        /// key column name.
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
        /// A plain id with no association declared here, so loading the user group is up to the
        /// caller.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "idBAUserGroup")]
        public int IdUserGroup
        {
            get
            {
                return this._idUserGroup;
            }
            set
            {
                this._idUserGroup = value;
            }
        }

        /// <summary>
        /// Stored per group row, so one configuration can allow one group and not another.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "authConfigGroupAllow")]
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

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "guidBAAuthConfigurationGroup")]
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

        /// <summary>
        /// Kept in its own dply column per row, separate from the parent configuration's deployment
        /// state.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "dplyBAAuthConfigurationGroup")]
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
        /// Resolves by matching IdAuthorizationConfiguration to the parent's Id, the reverse of the
        /// parent's OtherKey-only mapping. The setter only stores the instance and does not update
        /// IdAuthorizationConfiguration.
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

		#endregion
	}

	#endregion
}
