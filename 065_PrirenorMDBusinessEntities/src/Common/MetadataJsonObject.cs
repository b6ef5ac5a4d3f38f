/*
 * Abstract base for metadata objects that keep their content as a raw JSON string; the id and name
 * go straight to the base class.
 */
using System;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.BusinessEntities.Common
{
    /// <summary>
    /// Attributes Metadata
    /// </summary>
    public abstract class MetadataJsonObject : MetadataObject
    {
        public MetadataJsonObject(Guid id, string name)
            : base(id, name)
        {
        }

        public string Json
        {
            get;
            set;
        }
    }
}
