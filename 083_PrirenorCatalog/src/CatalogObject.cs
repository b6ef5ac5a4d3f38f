using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Newtonsoft.Json;
namespace Prirenor.Catalog
{
    /// <summary>
    /// Defines the CatalogObject
    /// </summary>
    public class CatalogObject
    {
        /// <summary>
        /// Parameterless constructor is kept for serializers, which create the object first and
        /// then set its properties.
        /// </summary>
        public CatalogObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogObject"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="Guid"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="type">The type<see cref="Objects"/></param>
        public CatalogObject(Guid id, string name, Objects type)
        {
            // Only identity, name and type are set here; ParentId stays null and DeployOnParent,
            // Version and the other values keep their defaults.
            Id = id;
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogObject"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="Guid"/></param>
        /// <param name="parentId">The parentId<see cref="Guid?"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="type">The type<see cref="Objects"/></param>
        /// <param name="deployOnParent">The deployOnParent<see cref="bool"/></param>
        /// <param name="version">The version<see cref="int"/></param>
        public CatalogObject(Guid id, Guid? parentId, string name, Objects type, bool deployOnParent, int version)
        {
            Id = id;
            ParentId = parentId;
            Name = name;
            Type = type;
            DeployOnParent = deployOnParent;
            Version = version;
        }

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the ParentId
        /// </summary>
        public Guid? ParentId { get; set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Backing field shared by Type and TypeName, so XML reads and writes the enum as text
        /// while code works with the enum.
        /// </summary>
        private Objects _type;
        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        [XmlIgnore]
        public Objects Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Gets or sets the TypeName
        /// </summary>
        [JsonIgnore]
        [XmlElement("Type")]
        public string TypeName
        {
            get
            {
                // Writes the enum member name, not its number, so XML holds the name as text.
                return _type.ToString();
            }
            set
            {
                // An unknown or null name never throws; it falls back to Objects.NONE, so a
                // misspelt type in XML loads silently as NONE.
                bool parsed = Enum.TryParse<Objects>(value, out Objects enumerationType);
                _type = parsed ? enumerationType : Objects.NONE;
            }
        }

        /// <summary>
        /// Gets or sets the Content
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DeployOnParent
        /// </summary>
        public bool DeployOnParent { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedByUser
        /// </summary>
        public string ModifiedByUser { get; set; }

        /// <summary>
        /// Gets or sets the ModifiedDate
        /// </summary>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the Version
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the MetadataState
        /// </summary>
        public int MetadataState { get; set; }

        /// <summary>
        /// Gets or sets the Root
        /// </summary>
        public Guid? Root { get; set; }

        private List<Reference> _references;
        /// <summary>
        /// Gets the References
        /// </summary>
        [XmlIgnore]
        public List<Reference> References { get
            {
                // Created on first read and never null; there is no setter, so callers add to this
                // list rather than replace it.
                return _references ?? (_references = new List<Reference>());
            }
        }

        /// <summary>
        /// Gets or sets the ChangeSetId
        /// </summary>
        public int ChangeSetId { get; set; }

        private List<IndexValue> _tags;
        /// <summary>
        /// Gets or sets the Tags
        /// </summary>
        [XmlIgnore]
        public List<IndexValue> Tags
        {
            get
            {
                // Never null on read, even after a null is assigned, because the getter makes a
                // fresh empty list in that case.
                return _tags ?? (_tags = new List<IndexValue>());
            }
            set
            {
                _tags = value;
            }
        }

        /// <summary>
        /// Gets or sets the Deleted
        /// </summary>
        public int Deleted { get; set; }

        /// <summary>
        /// Gets or sets the ContentFormat
        /// </summary>
        public int ContentFormat { get; set; }

        /// <summary>
        /// Gets or sets the HasOverride
        /// </summary>
        [XmlIgnore]
        public bool? HasOverride { get; set; }
        /// <summary>
        /// Gets or sets the IsSystem
        /// </summary>
        [XmlIgnore]
        public bool? IsSystem { get; set; }
        /// <summary>
        /// Gets or sets the IsInProduction
        /// </summary>
        [XmlIgnore]
        public bool? IsInProduction { get; set; }
        /// <summary>
        /// Gets or sets the IsReadyForRemoving
        /// </summary>
        [XmlIgnore]
        public bool? IsReadyForRemoving { get; set; }
        /// <summary>
        /// Gets or sets the StringContentResolved
        /// </summary>
        public string StringContentResolved { get; set; }

        private List<IndexObject> _indexes;

        /// <summary>
        /// Gets the Indexes
        /// </summary>
        [XmlIgnore]
        public List<IndexObject> Indexes
        {
            get
            {
                // Created on first access; excluded from XML along with the other list properties.
                return _indexes ?? (_indexes = new List<IndexObject>());
            }
        }

        private List<LocalizableProperty> _localizableProperties;
        /// <summary>
        /// Gets the LocalizableProperties
        /// </summary>
        [XmlIgnore]
        public List<LocalizableProperty> LocalizableProperties
        {
            get
            {
                return _localizableProperties ?? (_localizableProperties = new List<LocalizableProperty>());
            }
        }

        /// <summary>
        /// Gets the Children
        /// </summary>
        [XmlIgnore]
        public List<CatalogObject> Children
        {
            get
            {
                // Children and CatalogReferences are lazily created lists, so callers never need a
                // null check before adding.
                return _children ?? (_children = new List<CatalogObject>());
            }
        }

        private List<CatalogObject> _children;
        private List<CatalogObject> _catalogReferences;

        /// <summary>
        /// Gets the CatalogReferences
        /// </summary>
        [XmlIgnore]
        public List<CatalogObject> CatalogReferences {
            get
            {
                return _catalogReferences ?? (_catalogReferences = new List<CatalogObject>());
            }
        }
    }
}
