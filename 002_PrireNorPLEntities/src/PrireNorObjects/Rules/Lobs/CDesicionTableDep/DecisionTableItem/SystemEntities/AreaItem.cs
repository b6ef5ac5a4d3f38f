using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.PersistenceEngine.Attributes;
using Vision.Defs;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem.SystemEntities
{
    /// <summary>
    /// Value for the system enity area.
    /// </summary>
    public class AreaItem : IPrireNorSystemEntityInstance
    {
        /// <summary>
        /// stored area item.
        /// </summary>
        private PrireNor.PL.Entities.PrireNorObjects.Organizations.Area _area;

        /// <summary>
        /// Area.
        /// </summary>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public PrireNor.PL.Entities.PrireNorObjects.Organizations.Area Area
        {
            get
            {
                return _area;
            }
            set
            {
                _area = value;
            }
        }

        /// <summary>
        /// Gets or sets area Id.
        /// </summary>
        public int Id
        {
            get
            {
                // Id reads straight from the wrapped area, so a null area passed to the
                // constructor only fails here, not when the item is built.
                return _area.idArea;
            }
            set
            {
                // Writing Id changes the wrapped Area object itself, so every other holder of that
                // same Area sees the new id.
                _area.idArea = value;
            }
        }

        /// <summary>
        /// Gets or sets area name.
        /// </summary>
        public string Name
        {
            get
            {
                return _area.areaName;
            }
            set  
            {
                // Renaming through this item renames the shared Area entity itself, not a copy.
                _area.areaName = value;
            }
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="area"></param>
        public AreaItem(PrireNor.PL.Entities.PrireNorObjects.Organizations.Area area)
        {
            // The area is stored as given with no null check, and Id and Name both assume it is
            // set.
            _area = area;
        }

    }
}
