/*
 * Wraps a loaded Role for the "ROLE" source so the assignee rule manager can handle it as an
 * ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class RolItem : ISystemEntity
    {
        private Role _role;

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Role Role
        {
            get { return _role; }
            set { _role = value; }
        }

        public int Id
        {
            // Forwards to idRole, so setting Id changes the wrapped Role, which must not be null.
            get { return _role.idRole; }
            set { _role.idRole = value; }
        }

        public RolItem(Role role)
        {
            _role = role;
        }
    }
}
