/*
 * Adapts a loaded OrganizationPosition to ISystemEntity so the manager can wrap it in a value
 * object. Its Id is the position's own Id, and Serialize stores that Id as the lob value.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Security.Lobs.CBAUserGroupConditionDep.VOs.SystemEntities
{
    /// <summary>
    /// OrgPositionItem
    /// </summary>
    public class OrgPositionItem : ISystemEntity
    {
        /// <summary>
        /// Holds the reference passed to the constructor; if it is null, Id throws a
        /// NullReferenceException.
        /// </summary>
        private OrganizationPosition _organizationPosition;
        /// <summary>
        /// Gets or sets the value of OrganizationPosition
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public OrganizationPosition OrganizationPosition
        {
            get { return _organizationPosition; }
            set { _organizationPosition = value; }
        }

        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            // Id is not stored separately here; both get and set forward to
            // OrganizationPosition.Id, so setting it renumbers the wrapped position for every
            // holder of that reference.
            get { return _organizationPosition.Id; }
            set { _organizationPosition.Id = value; }
        }

        /// <summary>
        /// OrgPositionItem
        /// </summary>
        /// <param name="organizationPosition">OrganizationPosition</param>
        public OrgPositionItem(OrganizationPosition organizationPosition)
        {
            _organizationPosition = organizationPosition;
        }
    }
}
