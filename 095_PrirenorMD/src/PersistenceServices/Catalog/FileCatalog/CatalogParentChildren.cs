namespace Prirenor.MD.PersistenceServices.Catalog.FileCatalog
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Prirenor.Catalog;

    /// <summary>
    /// Catalog parent children
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "catalogParentChildren")]
    public class CatalogParentChildren
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogParentChildren"/> class.
        /// </summary>
        public CatalogParentChildren()
        {   
            // The list always exists after construction; the XmlSerializer can still set Items to
            // null, so each member checks it again.
            InitializeItems();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogParentChildren"/> class.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        public CatalogParentChildren(string objectType)
        {
            ObjectType = objectType;
            InitializeItems();
        }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        [XmlElement(ElementName = "catalogParentChild")]
        public List<CatalogParentChild> Items { get; set; }

        /// <summary>
        /// Gets or sets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        [XmlAttribute(AttributeName = "objectType")]
        public string ObjectType { get; set; }

        /// <summary>
        /// Adds or updates the specified item.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="parentType">Type of the parent.</param>
        public void AddOrUpdate(Guid objectId, Objects objectType, Guid? parentId, Objects? parentType)
        {
            InitializeItems();

            // Ids are matched as Guid text, with case counting. A Guid formatted with upper case
            // would not match one formatted here.
            CatalogParentChild itemToUpdate = Find(objectId.ToString());
            if (itemToUpdate == null)
            {
                // The object type is set only when the entry is created; a later call with a
                // different type leaves it unchanged.
                itemToUpdate = new CatalogParentChild() { ObjectId = objectId.ToString(), ObjectType = objectType.ToString() };
                Items.Add(itemToUpdate);
            }

            // A null parent clears both parent fields on an entry that already exists.
            itemToUpdate.ParentId = parentId.HasValue ? parentId.ToString() : null;
            itemToUpdate.ParentType = parentType.HasValue ? parentType.ToString() : null;
        }

        /// <summary>
        /// Determines whether exist the specified object id.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <returns>booean value</returns>
        public bool Exist(string objectId)
        {
            return Find(objectId) != null;
        }

        /// <summary>
        /// Finds the specified object id.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <returns>parent</returns>
        public CatalogParentChild Find(string objectId)
        {
            InitializeItems();

            // An ordinal match that counts case; the first entry found wins if there are
            // duplicates.
            return Items.Find(cpc => string.Compare(cpc.ObjectId, objectId) == 0);
        }

        /// <summary>
        /// Removes the specified object id.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        public void Remove(string objectId)
        {
            CatalogParentChild itemToDelete = Find(objectId);
            if (itemToDelete != null)
            {
                // Only the first matching entry is removed.
                Items.Remove(itemToDelete);
            }
        }

        /// <summary>
        /// Initializes the items.
        /// </summary>
        private void InitializeItems()
        {
            if (Items == null)
            {
                Items = new List<CatalogParentChild>();
            }
        }
    }
}
