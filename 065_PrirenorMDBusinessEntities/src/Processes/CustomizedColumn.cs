using System;

namespace Prirenor.MD.BusinessEntities.Processes
{
    using global::Prirenor.Catalog;

    /// <summary>
    /// Customized Column
    /// </summary>   
    public class CustomizedColumn : MetadataObject
    {
        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // This class only fixes the catalog type, Objects.CustomizedColumn; its id and
            // name come from the base class.
            get { return global::Prirenor.Catalog.Objects.CustomizedColumn; }
        }
    }
}
