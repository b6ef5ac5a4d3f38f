/*
 * Holds one entity value row: field values keyed by guid, plus references to its entity and parent
 * by both guid and id. MapFromCatalog throws NotSupportedException, so it is filled only through
 * its setters.
 */
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;
using System;
using System.Collections.Generic;
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational
{
    public class EntityValuesRelational : IRelationalEntityValues
    {
        #region Interface implementation

        public bool? IsSystem { get; set; }

        public Guid GuidEntityValue { get; set; }

        public int IdEntity { get; set; }

        public string EntSRC { get; set; }

        public Guid GuidEntityParent { get; set; }

        public int IdEntityParent { get; set; }

        public int FinalEnt { get; set; }

        public bool Disable { get; set; }

        /// <summary>
        /// Values are untyped objects keyed by field guid. The property is never initialized here,
        /// so it stays null until assigned.
        /// </summary>
        public Dictionary<Guid, Object> Fields { get; set; }

        public Guid? HolidaySchema { get; set; }

        public bool DeployOnParent { get; set; }

        public bool Deleted { get; set; }

        #endregion Interface implementation

        #region Additional

        public void MapFromCatalog(CatalogObject obj, IRelationalObjectUtil relationalObjectUtil)
        {
            throw new NotSupportedException();
        }

        #endregion Additional
    }
}
