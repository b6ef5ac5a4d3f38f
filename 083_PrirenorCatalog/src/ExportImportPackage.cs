using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Prirenor.Catalog
{

    /// <summary>
    /// An Export/Import package with all it's associated data
    /// </summary>
    public class ExportImportPackage
    {
        /// <summary>
        /// Every list starts out empty so that MergePackage and Clear work on a new package without
        /// null checks.
        /// </summary>
        public ExportImportPackage()
        {
            Objects = new List<ExportImportObject>();
            References = new List<ExportImportReference>();
            Indexes = new List<ExportImportIndex>();
            Tags = new List<ExportImportTag>();
        }

        /// <summary>
        /// Merges a given package into the current package
        /// </summary>
        /// <param name="pkg"></param>
        public void MergePackage(ExportImportPackage pkg)
        {
            // Appends without removing duplicates; merging the same package twice puts every entry
            // in twice. A null pkg or a null list in it throws.
            Objects.AddRange(pkg.Objects);
            References.AddRange(pkg.References);
            Indexes.AddRange(pkg.Indexes);
            Tags.AddRange(pkg.Tags);
        }

        /// <summary>
        /// Clears a package
        /// </summary>
        public void Clear()
        {
            // Empties the four lists but leaves SourceConnection and nextPage unchanged.
            Objects.Clear();
            References.Clear();
            Indexes.Clear();
            Tags.Clear();
        }

        public string SourceConnection { get; set; }

        /// <summary>
        /// Page number carried with the package so a paged export can request the next page.
        /// </summary>
        public int nextPage { get; set; }
		
        /// <summary>
        /// Public setters allow these lists to be replaced with null, after which MergePackage and
        /// Clear throw.
        /// </summary>
        public List<ExportImportObject> Objects { get; set; }

        public List<ExportImportReference> References { get; set; }

        public List<ExportImportIndex> Indexes { get; set; }

        public List<ExportImportTag> Tags { get; set; }
    }



    /// <summary>
    /// A Catalog object
    /// </summary>
    public class ExportImportObject
    {
        /// <summary>
        /// The object's unique id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// The ParentId
        /// </summary>
        public Guid? ParentId { get; set; }
        /// <summary>
        /// The name fo the object
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The content of the object as XML binary BLOB
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// The content of the object as XML binary BLOB with references resolved
        /// </summary>
        public string ContentResolved { get; set; }
        /// <summary>
        /// The object's type
        /// </summary>
        public int? ObjectType { get; set; }
        /// <summary>
        /// The object's type Name
        /// </summary>
        public string ObjectTypeName { get; set; }
        /// <summary>
        /// Determines whether this object must be part of its parent
        /// </summary>
        public bool? DeployOnParent { get; set; }
        /// <summary>
        /// The date when the object was last modified
        /// </summary>
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// The user who modified the object
        /// </summary>
        public string ModifiedByUser { get; set; }
        /// <summary>
        /// The root object this object belongs to
        /// </summary>
        public Guid RootObject { get; set; }
        /// <summary>
        /// The id of the development version of the change set this object's last change was deployed to
        /// </summary>
        public int? ChangesetId { get; set; }
        /// <summary>
        /// The version of the object's metadata
        /// </summary>
        public int? MetadataVersion { get; set; }
        /// <summary>
        /// If the object is deleted
        /// </summary>
        public bool? Deleted { get; set; }
        /// <summary>
        /// The format of the content
        /// </summary>
        [DefaultValue(0)]
        public byte ContentFormat { get; set; }
    }



    /// <summary>
    /// A reference between two objects
    /// </summary>
    public class ExportImportReference
    {
        /// <summary>
        /// The root object of this reference
        /// </summary>
        public Guid RootObject { get; set; }
        /// <summary>
        /// The pointer of this reference
        /// </summary>
        public Guid Pointer { get; set; }
        /// <summary>
        /// The id of the start object of this reference
        /// </summary>
        public Guid ObjectRef { get; set; }
        /// <summary>
        /// The id of the end object of this reference
        /// </summary>
        public Guid ObjectTarget { get; set; }
        /// <summary>
        /// If the reference is deleted
        /// </summary>
        public bool? Deleted { get; set; }
    }



    /// <summary>
    /// An index between two objects
    /// </summary>
    public class ExportImportIndex
    {
        /// <summary>
        /// Name of the index
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// If the index is deleted
        /// </summary>
        public bool? Deleted { get; set; }
        /// <summary>
        /// The source object
        /// </summary>
        public Guid Source { get; set; }
        /// <summary>
        /// The target object
        /// </summary>
        public Guid Target { get; set; }
        /// <summary>
        /// The root object of this index
        /// </summary>
        public Guid RootObject { get; set; }
    }



    /// <summary>
    /// A tag between two objects
    /// </summary>
    public class ExportImportTag
    {
        /// <summary>
        /// If the tag is deleted
        /// </summary>
        public bool? Deleted { get; set; }
        /// <summary>
        /// The object type of the TaggedObject
        /// </summary>
        public Guid TagType { get; set; }
        /// <summary>
        /// The object where the tag is associated
        /// </summary>
        public Guid TaggedObject { get; set; }
        /// <summary>
        /// The tag's value
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// The root object to which this tag belongs
        /// </summary>
        public Guid RootObject { get; set; }
        /// <summary>
        /// The tag's name
        /// </summary>
        public string TagName { get; set; }
    }
}
