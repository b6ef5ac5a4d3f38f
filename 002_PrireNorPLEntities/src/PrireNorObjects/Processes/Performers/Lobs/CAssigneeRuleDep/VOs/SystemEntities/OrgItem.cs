/*
 * Wraps a loaded Organization for the "ORG" source so the assignee rule manager can handle it as
 * an ISystemEntity.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Lobs.CAssigneeRuleDep.VOs.SystemEntities
{
    public class OrgItem : ISystemEntity
    {
        private Organization _organization;

        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Organization Organization
        {
            get { return _organization; }
            set { _organization = value; }
        }

        public int Id
        {
            // Forwards to idOrg on the wrapped Organization, so a set changes that entity, and a
            // null Organization makes either accessor throw.
            get { return _organization.idOrg; }
            set { _organization.idOrg = value; }
        }

        public OrgItem(Organization organizations)
        {
            _organization = organizations;
        }
    }
}
