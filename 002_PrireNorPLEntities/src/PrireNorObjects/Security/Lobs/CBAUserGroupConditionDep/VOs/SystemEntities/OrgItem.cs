using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// Class for implement an SystemEntity
    /// </summary>
    public class OrgItem : ISystemEntity
    {
        /// <summary>
        /// The wrapped organization record; Id reads and writes straight through to it.
        /// </summary>
        private Organization _organization;
        /// <summary>
        /// Gets or sets the value of Organization
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Organization Organization
        {
            get { return _organization; }
            set { _organization = value; }
        }

        /// <summary>
        /// Gets or sets the value of Id
        /// </summary>
        public int Id
        {
            // Id is the organization's idOrg, so setting it changes the wrapped record itself, and
            // a null organization throws here.
            get { return _organization.idOrg; }
            set { _organization.idOrg = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="organizations">organization</param>
        public OrgItem(Organization organizations)
        {
            _organization = organizations;
        }
    }
}
