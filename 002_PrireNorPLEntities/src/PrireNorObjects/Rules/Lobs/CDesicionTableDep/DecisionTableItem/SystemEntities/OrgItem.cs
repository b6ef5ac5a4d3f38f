/*
 * Adapts an Organization to the IPrireNorSystemEntityInstance shape by forwarding Id and Name to
 * its idOrg and orgName members, which SystemEntityInstance reads and writes through that
 * interface. One field holds the wrapped Organization, and the Organization property exposes that
 * same field. Assigning a new Organization therefore retargets both Id and Name.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    public class OrgItem : IPrireNorSystemEntityInstance
    {
        #region Properties

        /// <summary>
        /// Stored organization item.
        /// </summary>
        private Organization _organization;

        /// <summary>
        /// organization property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Organization Organization
        {
            get
            {
                return _organization;
            }
            set
            {
                _organization = value;
            }
        }

        /// <summary>
        /// Gets or sets organization Id.
        /// </summary>
        public int Id
        {
            get
            {
                // Nothing guards against a null Organization, so reading Id then throws
                // NullReferenceException.
                return _organization.idOrg;
            }
            set
            {
                // Writes idOrg on the wrapped Organization, so its own idOrg shows the change.
                _organization.idOrg = value;
            }
        }

        /// <summary>
        /// Gets or sets organization name.
        /// </summary>
        public string Name
        {
            get
            {
                return _organization.orgName;
            }
            set
            {
                _organization.orgName = value;
            }
        }

        #endregion
        /// <summary>
        /// Constructor for the class.
        /// </summary>
        /// <param name="organizations"></param>

        public OrgItem(Organization organizations)
        {
            // The argument is kept as given, even when it is null.
            _organization = organizations;
        }
    }
}
