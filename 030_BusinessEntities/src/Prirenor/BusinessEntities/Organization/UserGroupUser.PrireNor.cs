/*
 * Maps BAUSERGROUPUSER, which links one user to one user group by their integer ids with an
 * include flag and exposes the group through a UserGroup association. It has no Guid or deployment
 * state.
 */
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Organization
{
    [Table(Name = "BAUSERGROUPUSER")]
    public class UserGroupUser
    {
        private int _id;
        private int _idUserGroup;
        private int _idUser;
        private bool _include;
        private UserGroup _userGroup;

        [Column(Name = "idBAUserGroupUser", IsDbGenerated = true, IsPrimaryKey = true)]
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

        [Column(Name = "idUser")]
        public int IdUser
        {
            get
            {
                return _idUser;
            }

            set
            {
                _idUser = value;
            }
        }

        /// <summary>
        /// A bool column that is false on a new instance until set.
        /// </summary>
        [Column(Name = "userGroupUserInclude")]
        public bool Include
        {
            get
            {
                return _include;
            }

            set
            {
                _include = value;
            }
        }

        [Association(ThisKey = "idUserGroup", OtherKey = "Id")]
        public UserGroup UserGroup
        {
            get
            {
                return _userGroup;
            }

            // Only the reference is stored here, so IdUserGroup must be set to match the assigned
            // group by the caller.
            set
            {
                _userGroup = value;
            }
        }
    }
}
