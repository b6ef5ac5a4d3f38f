using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Wraps a Role as a decision-table system entity, with Id and Name taken from idRole and
    /// roleName.
    /// </summary>
    public class RolItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored role item.
        /// </summary>
        private Role _role;

        /// <summary>
        /// role property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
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

        /// <summary>
        /// Gets or sets role Id.
        /// </summary>
        public int Id
        {
            get
            {
                return _role.idRole;
            }
            set
            {
                // Setting Id writes into the wrapped Role, which other holders of it will also
                // see.
                _role.idRole = value;
            }
        }

        /// <summary>
        /// Gets or sets role name.
        /// </summary>
        public string Name
        {
            get
            {
                return _role.roleName;
            }
            set
            {
                // Setting Name renames the wrapped Role entity itself.
                _role.roleName = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="role"></param>
        public RolItem(Role role)
        {
            // The role is stored as given, and a null role only fails on later access.
            _role = role;
        }
    }
}
