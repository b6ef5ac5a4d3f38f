/*
 * Stores one attribute of a scope definition. It adds no properties of its own and only fixes Type
 * to Objects.ScopeAttributes, tagged as the type property.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Scopes
{
    /// <summary>
    /// An attribute of a scope (context) definition.
    /// </summary>
    public class ScopeAttribute : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.ScopeAttributes; }
        }
    }
}
