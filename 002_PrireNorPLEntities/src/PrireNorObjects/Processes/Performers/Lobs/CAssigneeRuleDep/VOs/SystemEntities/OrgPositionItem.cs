/*
 * Wraps a loaded OrganizationPosition for the "ORGPOSITION" source so the assignee rule manager
 * can handle it as an ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class OrgPositionItem : ISystemEntity
    {
        private OrganizationPosition _organizationPosition;

        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public OrganizationPosition OrganizationPosition
        {
            get { return _organizationPosition; }
            set { _organizationPosition = value; }
        }

        public int Id
        {
            // Forwards to the position's own Id property, so setting it writes through to the
            // wrapped entity, and a null position makes either accessor throw.
            get { return _organizationPosition.Id; }
            set { _organizationPosition.Id = value; }
        }

        public OrgPositionItem(OrganizationPosition organizationPosition)
        {
            _organizationPosition = organizationPosition;
        }
    }
}
