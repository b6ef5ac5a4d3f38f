using System.Collections.Generic;
using Prirenor.Catalog;
using System;
using Prirenor.MD.Services.Metadata;
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.Services.Metadata
{
    /// <summary>
    /// Class are used to retrieved metadata objects using hierarchical queries to CONNECT_BY_PRIOR SQL statement (must be used only with this applications)
    /// </summary>
    public  class RelationalObject
    {
        /// <summary>
        /// Metadata guid
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Metadata displayname
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Metadata childrens
        /// </summary>
        public List<RelationalObject> Children { get; set; }

        /// <summary>
        /// Metadata object type
        /// </summary>
        public Objects Type { get; set; }

        /// <summary>
        /// Metadata objects code
        /// </summary>
        public int IdObject { get; set; }

        /// <summary>
        /// Children starts as an empty list, so a leaf node has zero children rather than null.
        /// </summary>
        public RelationalObject() 
        {
            Children = new List<RelationalObject>();
        }
    }

    /// <summary>
    /// Supplies IMetadataRelationalFacade, through the same lazy global locator used for
    /// FormFacade.
    /// </summary>
    public class MetadataRelationalFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IMetadataRelationalFacade>
    {
    }
}
