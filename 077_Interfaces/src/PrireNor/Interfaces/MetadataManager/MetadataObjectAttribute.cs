/*
 * Defines the roles a property can play in a catalog object adapter, and the attribute that tags a
 * property with its role, a name, a referenced property and whether it is required.
 */
using System;

namespace Prirenor.Interfaces.MetadataManager
{
    public enum PropertyType{
        None,
        ParentId,
        CatalogName,
        Id, 
        Ignore,
        Reference,
        Content,
        Children,
        DeployOnParent,
        Type,
        HasOverride
    }


    /// <summary>
    /// Metadata attribute for catalog object adapter
    /// </summary>
    public class MetadataAttribute : Attribute
    {
        public PropertyType PropertyType {get; set;}
        public string ReferenceProperty { get; set; }
        public String Name { get; set; }
        public bool Required { get; set; }
    }
}
