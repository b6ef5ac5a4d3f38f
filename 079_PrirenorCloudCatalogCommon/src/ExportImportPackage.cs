namespace Prirenor.Cloud.Catalog.Common {
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Server;
using System.ComponentModel;

    
/// <summary>
/// The export import object
/// </summary>
  public class ExportImportPackage
  {
        /// <summary>
        /// Gets or sets the source connection.
        /// </summary>
        /// <value>
        /// The source connection.
        /// </value>
        public string SourceConnection { get; set; }

        /// <summary>
        /// Gets or sets the objects.
        /// </summary>
        /// <value>
        /// The objects.
        /// </value>
        public List<ExportImportObject> Objects { get; set; }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        public List<ExportImportReference> References { get; set; }

        /// <summary>
        /// Gets or sets the indices.
        /// </summary>
        /// <value>
        /// The indices.
        /// </value>
        public List<ExportImportIndex> Indices { get; set; }

        /// <summary>
        /// Gets or sets the tags.
        /// </summary>
        /// <value>
        /// The tags.
        /// </value>
        public List<ExportImportTag> Tags { get; set; }

        /// <summary>
        /// Page number carried with the package so a paged export can request the next page.
        /// </summary>
        public int nextPage { get; set; }
  }

/// <summary>
/// The export import object
/// </summary>
public class ExportImportObject
{
    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>
    /// The identifier.
    /// </value>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the parent id.
    /// </summary>
    /// <value>
    /// The parent id.
    /// </value>
    public Guid? ParentId { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }
    
    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>
    /// The content.
    /// </value>
    public string Content { get; set; }
    
    /// <summary>
    /// Gets or sets the content resolved.
    /// </summary>
    /// <value>
    /// The content resolved.
    /// </value>
    public string ContentResolved { get; set; }

    /// <summary>
    /// Gets or sets the type of the object.
    /// </summary>
    /// <value>
    /// The type of the object.
    /// </value>
    public Int32? ObjectType { get; set; }
    
    /// <summary>
    /// Gets or sets the name of the object type.
    /// </summary>
    /// <value>
    /// The name of the object type.
    /// </value>
    public string ObjectTypeName { get; set; }

    /// <summary>
    /// Gets or sets the deploy on parent.
    /// </summary>
    /// <value>
    /// The deploy on parent.
    /// </value>
    public bool? DeployOnParent { get; set; }

    /// <summary>
    /// Gets or sets the modified date.
    /// </summary>
    /// <value>
    /// The modified date.
    /// </value>
    public DateTime ModifiedDate { get; set; }

    /// <summary>
    /// Gets or sets the modified by user.
    /// </summary>
    /// <value>
    /// The modified by user.
    /// </value>
    public string ModifiedByUser { get; set; }

    /// <summary>
    /// Gets or sets the root object.
    /// </summary>
    /// <value>
    /// The root object.
    /// </value>
    public Guid RootObject { get; set; }

    /// <summary>
    /// Gets or sets the changeset id.
    /// </summary>
    /// <value>
    /// The changeset id.
    /// </value>
    public Int32? ChangesetId { get; set; }

    /// <summary>
    /// Gets or sets the metadata version.
    /// </summary>
    /// <value>
    /// The metadata version.
    /// </value>
    public Int32? MetadataVersion { get; set; }

    /// <summary>
    /// Gets or sets the content format.
    /// </summary>
    /// <value>
    /// The content format.
    /// </value>
    [DefaultValue(0)]
    public byte ContentFormat { get; set; }

    /// <summary>
    /// Nullable, so null is kept apart from false. The same pattern is used on the reference, index
    /// and tag carriers.
    /// </summary>
    public bool? Deleted 
    { 
        get; 
        set; 
    }

    }

/// <summary>
/// The export import reference
/// </summary>
public class ExportImportReference
{
    /// <summary>
    /// Gets or sets the root object.
    /// </summary>
    /// <value>
    /// The root object.
    /// </value>
    public Guid RootObject { get; set; }
    
    /// <summary>
    /// Gets or sets the pointer.
    /// </summary>
    /// <value>
    /// The pointer.
    /// </value>
    public Guid Pointer { get; set; }
    
    /// <summary>
    /// Gets or sets the object ref.
    /// </summary>
    /// <value>
    /// The object ref.
    /// </value>
    public Guid ObjectRef { get; set; }
    
    /// <summary>
    /// Gets or sets the object target.
    /// </summary>
    /// <value>
    /// The object target.
    /// </value>
    public Guid ObjectTarget { get; set; }

    /// <summary>
    /// Null here means the flag was not given, which is kept apart from an explicit false.
    /// </summary>
    public bool? Deleted { get; set; }

}

/// <summary>
/// The export import index
/// </summary>
public class ExportImportIndex
{
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Nullable like the other Deleted flags, so an absent value is kept apart from false.
    /// </summary>
    public bool? Deleted { get; set; }

    /// <summary>
    /// Gets or sets the source.
    /// </summary>
    /// <value>
    /// The source.
    /// </value>
    public Guid Source { get; set; }

    /// <summary>
    /// Gets or sets the target.
    /// </summary>
    /// <value>
    /// The target.
    /// </value>
    public Guid Target { get; set; }

    /// <summary>
    /// Gets or sets the root object.
    /// </summary>
    /// <value>
    /// The root object.
    /// </value>
    public Guid RootObject { get; set; }
}


/// <summary>
/// The export import tag
/// </summary>
public class ExportImportTag
{
    /// <summary>
    /// Nullable, so a tag with no deletion flag is kept apart from one marked false.
    /// </summary>
    public bool? Deleted { get; set; }

    /// <summary>
    /// Gets or sets the type of the tag.
    /// </summary>
    /// <value>
    /// The type of the tag.
    /// </value>
    public Guid TagType { get; set; }
    
    /// <summary>
    /// Gets or sets the tagged object.
    /// </summary>
    /// <value>
    /// The tagged object.
    /// </value>
    public Guid TaggedObject { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the root object.
    /// </summary>
    /// <value>
    /// The root object.
    /// </value>
    public Guid RootObject { get; set; }

    /// <summary>
    /// Gets or sets the name of the tag.
    /// </summary>
    /// <value>
    /// The name of the tag.
    /// </value>
    public string TagName { get; set; }
}
}
