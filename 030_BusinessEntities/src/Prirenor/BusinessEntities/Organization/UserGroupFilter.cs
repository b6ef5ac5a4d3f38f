/*
 * Maps BAUSERGROUPFILTER, a filter attached to a user group. A row holds the group key, an include
 * flag, a Guid and a deployment state. It also exposes the owning UserGroup object and the
 * UserGroupCondition rows that point back to it through IdUserGroupFilter.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Organization
{
    [Table(Name = "BAUSERGROUPFILTER")]
    public class UserGroupFilter
    {
        private int _id;
        private string _idUserGroup;
        private bool _filterInclude;
        private Guid _guid;
        private MetadataDeploymentState _deploymentState;
        private UserGroup _userGroup;
        /// <summary>
        /// Has no initializer, so UserGroupConditions is null on a new instance until a list is
        /// assigned; callers must set one before adding to it.
        /// </summary>
        private List<UserGroupCondition> _userGroupConditions;

        /// <summary>
        /// Identity
        /// </summary>
        [Column(Name = "idBAUserGroupFilter", IsDbGenerated = true, IsPrimaryKey = true)]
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

        [Column(Name = "idBAUserGroup")]
        public string IdUserGroup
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
        /// A bool column that is false on a new instance until set.
        /// </summary>
        [Column(Name = "userGroupFilterInclude")]
        public bool FilterInclude
        {
            get
            {
                return _filterInclude;
            }

            set
            {
                _filterInclude = value;
            }
        }

        [Column(Name = "guidBAUserGroupFilter")]
        public Guid Guid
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

        [Column(Name = "dplyBAUserGroupFilter")]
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
        /// Foreign key (Tb_UserGroup)
        /// </summary>
        [Association(ThisKey = "idUserGroup", OtherKey = "Id")]
        public UserGroup UserGroup
        {
            get
            {
                return _userGroup;
            }
            // The setter only stores the reference and leaves IdUserGroup unchanged, so the object
            // and the key must be set together.
            set
            {
                _userGroup = value;
            }
        }

        [Association(OtherKey = "IdUserGroupFilter")]
        public List<UserGroupCondition> UserGroupConditions
        {
            get { return _userGroupConditions; }
            set { _userGroupConditions = value; }
        }
    }
}
