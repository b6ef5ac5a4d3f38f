using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{

    /// <summary>
    /// Value for the system enity organization position item.
    /// </summary>
    public class OrgPositionItem : IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// Stored organization position.
        /// </summary>
        private OrganizationPosition _organizationPosition;
        /// <summary>
        /// Organization position property.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public OrganizationPosition OrganizationPosition
        {
            get
            {
                return _organizationPosition;
            }
            set
            {
                _organizationPosition = value;
            }
        }

        /// <summary>
        /// Gets or sets organization position Id.
        /// </summary>
        public int Id
        {
            get
            {
                // Id and Name pass straight through to the position entity, so this wrapper adds
                // no validation.
                return _organizationPosition.Id;
            }
            set
            {
                // A new Id is written into the shared OrganizationPosition, not kept locally.
                _organizationPosition.Id = value;
            }
        }

        /// <summary>
        /// Gets or sets organization position name.
        /// </summary>
        public string Name
        {
            get
            {
                return _organizationPosition.Name;
            }
            set
            {
                // Setting Name renames the wrapped position entity itself.
                _organizationPosition.Name = value;
            }
        }
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="organizationPosition"></param>
        public OrgPositionItem(OrganizationPosition organizationPosition)
        {
            // The position is stored without a null check, so Id and Name throw if it was null.
            _organizationPosition = organizationPosition;
        }
    }
}
