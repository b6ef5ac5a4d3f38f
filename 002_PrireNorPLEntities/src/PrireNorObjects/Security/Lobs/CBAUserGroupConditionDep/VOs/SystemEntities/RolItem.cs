using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class RolItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped role record; Id reads and writes straight through to it.
        /// </summary>
        private Role _role;
        /// <summary>
        /// Gets or sets the value of Role
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Role Role
        {
            get { return _role; }
            set { _role = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the role's idRole, so setting it changes the wrapped record itself, and a null
            // role throws here.
            get { return _role.idRole; }
            set { _role.idRole = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="role">role</param>
        public RolItem(Role role)
        {
            _role = role;
        }
    }
}
