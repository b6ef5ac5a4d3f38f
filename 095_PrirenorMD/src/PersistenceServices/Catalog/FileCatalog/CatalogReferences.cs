namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Catalog references
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogReference")]
    public class CatalogReference
    {
        /// <summary>
        /// Gets or sets the pointer.
        /// </summary>
        /// <value>
        /// The pointer.
        /// </value>
        [XmlAttribute("pointer")]
        public string Pointer { get; set; }

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        [XmlAttribute("target")]
        public string Target { get; set; }
    }

    /// <summary>
    /// Catalog references
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogReferences")]
    public class CatalogReferences
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogReferences"/> class.
        /// </summary>
        public CatalogReferences()
        {  
            // The XmlSerializer can replace References with null, so each member calls
            // InitializeReferences again before using it.
            InitializeReferences();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogReferences"/> class.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        public CatalogReferences(string objectId)
        {
            ObjectId = objectId;
            InitializeReferences();
        }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        [XmlElement(ElementName = "catalogReference")]
        public List<CatalogReference> References { get; set; }

        /// <summary>
        /// Gets or sets the object id.
        /// </summary>
        /// <value>
        /// The object id.
        /// </value>
        [XmlAttribute(AttributeName = "objectId")]
        public string ObjectId { get; set; }

        /// <summary>
        /// Adds the specified reference.
        /// </summary>
        /// <param name="reference">The reference.</param>
        public void Add(CatalogReference reference)
        {
            InitializeReferences();

            // References are unique by target. Adding a target that is already present only
            // replaces its pointer, and the object passed in is not stored.
            CatalogReference referenceTarget = FindByTarget(reference.Target);

            if (referenceTarget != null)
            {
                referenceTarget.Pointer = reference.Pointer;
                return;
            }

            References.Add(reference);
        }

        /// <summary>
        /// Existses the by pointer.
        /// </summary>
        /// <param name="pointer">The pointer.</param>
        /// <returns>
        /// boolean value
        /// </returns>
        public bool ExistByPointer(string pointer)
        {
            return FindByPointer(pointer) != null;
        }

        /// <summary>
        /// Existses the by target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>
        /// boolean value
        /// </returns>
        public bool ExistByTarget(string target)
        {
            return FindByTarget(target) != null;
        }

        /// <summary>
        /// Finds the by pointer.
        /// </summary>
        /// <param name="pointer">The pointer.</param>
        /// <returns>reference</returns>
        public CatalogReference FindByPointer(string pointer)
        {
            InitializeReferences();

            // Several references may share one pointer; this returns the first of them.
            return References.Find(rf => string.Compare(rf.Pointer, pointer) == 0);
        }

        /// <summary>
        /// Finds the by target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns>reference</returns>
        public CatalogReference FindByTarget(string target)
        {
            InitializeReferences();

            return References.Find(rf => string.Compare(rf.Target, target) == 0);
        }

        /// <summary>
        /// Removes the specified target.
        /// </summary>
        /// <param name="target">The target.</param>
        public void Remove(string target)
        {
            // Removal is by target, the key that Add keeps unique.
            CatalogReference referenceToDelete = FindByTarget(target);
            if (referenceToDelete != null)
            {
                References.Remove(referenceToDelete);
            }
        }

        /// <summary>
        /// Initializes the references.
        /// </summary>
        private void InitializeReferences()
        {
            if (References == null)
            {
                References = new List<CatalogReference>();
            }
        }
    }
}
