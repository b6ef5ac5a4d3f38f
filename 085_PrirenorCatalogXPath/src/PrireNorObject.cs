/*
 * PrireNorObject wraps a CatalogEntry and sends its persistence through CatalogManager, which
 * writes to DataContext.Catalog and keeps CatalogCache in step. Tags are loaded lazily into a
 * dictionary keyed by tag definition id, and the string indexer maps tag names to those ids
 * case-insensitively. Content is XML text read lazily from the store; it round-trips model objects
 * through XmlSerializer and, for types with automatic reference definitions, is parsed to drive
 * reference processing. The created flag decides whether Save inserts before updating, and the
 * factory methods and child and referer lookups mark wrapped stored entries as created.
 */
using Prirenor.BusinessEntities.Catalog;
using Prirenor.DataServices;
using Prirenor.DataServices.Catalog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Abstracts a basic object from the object catalog
    /// </summary>
    public class PrireNorObject
    {

        #region Vars
        /// <summary>
        /// False for objects built by the constructors; true after Save or when wrapped by
        /// FromStoredEntry. Save reads it to choose between insert-then-update and update only.
        /// </summary>
        private bool created;
        /// <summary>
        /// Set only by Drop; within this class it is read only through the Dropped property.
        /// </summary>
        private bool dropped;
        private CatalogEntry catalogentry;
        /// <summary>
        /// Tags keyed by IdTagDefinition; null means not loaded yet. Save resets it to null so the
        /// next read reloads from the store.
        /// </summary>
        private Dictionary<int, CatalogEntryTag> tags;
        #endregion

        #region Properties

        public bool AllowAutomaticReferences
        {
            get
            {
                // True when the cache holds automatic reference definitions for this entry's type
                // number; AutoUpdateReferences refuses to run otherwise.
                return CatalogCache.Instance.AutomaticReferenceDefinitions.ContainsKey(this.catalogentry.ObjectType);
            }
        }

        public bool Created
        {
            get { return created; }
        }

        public bool Dropped
        {
            get { return dropped; }
        }

        public CatalogEntry CatalogEntry
        {
            get
            {
                return this.catalogentry;
            }
            set
            {
                this.catalogentry = value;
            }
        }

        public Guid Identifier
        {
            get
            {
                return this.catalogentry.GuidObject;
            }
            // Writes straight into the wrapped entry, so the new guid is what later CatalogManager
            // calls and ContentText use.
            set
            {
                this.catalogentry.GuidObject = value;
            }
        }

        public string Name
        {
            get
            {
                return this.catalogentry.ObjectName;
            }
            set
            {
                this.catalogentry.ObjectName = value;
            }
        }

        public PrireNorObjectTypes ObjectType
        {
            get
            {
                // The entry stores the type as an int, and this property casts it to and from the
                // enum.
                return (PrireNorObjectTypes) this.catalogentry.ObjectType;
            }
            set
            {
                this.catalogentry.ObjectType = Convert.ToInt32(value);
            }
        }

        public PrireNorObject ParentObject
        {
            get
            {
                // Each read goes back through GetParentObject, which returns a fresh wrapper or
                // null for a root entry.
                return this.GetParentObject();
            }
        }

        public bool DeployOnParent
        {
            get
            {
                return this.catalogentry.DeployOnParent;
            }
            set
            {
                this.catalogentry.DeployOnParent = value;
            }
        }

        public Dictionary<int, CatalogEntryTag> Tags
        {
            get
            {
                if(this.tags == null)
                {
                    this.tags = new Dictionary<int, CatalogEntryTag>();
                    // The store is queried only on the first access after construction or Save.
                    List<CatalogEntryTag> therealtags = CatalogManager.GetObjectTags(this.catalogentry);
                    
                    // With no stored tags, as for an object never saved, one default tag per
                    // definition of the type is built with an empty value and kept in this
                    // dictionary.
                    if(therealtags.Count == 0)
                    {
                        //Provide the default tags required
                        therealtags = CatalogManager.GetDefaultObjectTags(this.catalogentry);
                    }

                    foreach(CatalogEntryTag retag in therealtags)
                    {
                        // Dictionary.Add throws ArgumentException if two tags share an
                        // IdTagDefinition.
                        this.tags.Add(retag.IdTagDefinition, retag);
                    }
                }
                return this.tags;
            }
            set
            {
                this.tags = value;
            }
        }

        public string ContentText
        {
            get
            {
                // Content is fetched once and kept on the entry, so later reads and the setter
                // reuse the same object.
                if(this.catalogentry.Content == null)
                {
                    this.catalogentry.Content = DataContext.Catalog.GetObjectContent(this.catalogentry.GuidObject);
                }
                return this.catalogentry.Content.TextContent;
            }
            set
            {
                if(this.catalogentry.Content == null)
                {
                    // When nothing is loaded, a new content object is bound to the entry's guid;
                    // the setter only changes the in-memory entry.
                    this.catalogentry.Content = new CatalogEntryContent();
                    this.catalogentry.Content.GuidObject = this.catalogentry.GuidObject;
                }
                this.catalogentry.Content.TextContent=value;
            }
        }
        #endregion

        #region Indexers
        public string this[String tagName]
        {
            get
            {
                // Linear scan over the type's tag definitions with ignoreCase set, so "Status"
                // matches a definition named "status". The matched id is then looked up in Tags,
                // which loads lazily and throws KeyNotFoundException if that id has no tag.
                foreach (CatalogTagDefinition retag in CatalogCache.Instance.TagDefinitions[this.catalogentry.ObjectType])
                {
                    if (String.Compare(tagName, retag.Name, true) == 0)
                    {
                        return this.Tags[retag.IdTagDefinition].TagValue;
                    }
                }
                // A name that matches no definition of this type ends the lookup with an
                // exception.
                throw new Exception(String.Format("Tag name '{0}' not found!!", tagName));
            }
            set
            {
                // Same name-to-id mapping as the getter; the value is changed only in the cached
                // Tags dictionary.
                foreach (CatalogTagDefinition retag in CatalogCache.Instance.TagDefinitions[this.catalogentry.ObjectType])
                {
                    if (String.Compare(tagName, retag.Name, true) == 0)
                    {
                        this.Tags[retag.IdTagDefinition].TagValue = value;
                        return;
                    }
                }
                throw new Exception(String.Format("Tag name '{0}' not found!!", tagName));
            }
        }
        #endregion

        #region Special Accessors
        public T GetTagValue<T>(string tagName)
        {
            // The indexer's string is converted with the TypeDescriptor converter for T; for
            // example GetTagValue<int>("Count") with a tag value of "42" returns 42. Converter
            // errors propagate to the caller.
            return (T) TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(this[tagName]);
        }
        #endregion

        #region Constructor
        public PrireNorObject()
        {
            this.catalogentry = new CatalogEntry();
        }
        public PrireNorObject(String objectName, Guid parentIdentifier, PrireNorObjectTypes objectType)
            : this()
        {
            // ExistObject checks the cache first and then the store, so the parent must already be
            // saved.
            if (!CatalogManager.ExistObject(parentIdentifier)) 
            {
                throw new Exception(
                    String.Format("Object not found. The specified parent object '{0}' does not exist in the PrireNor Object Catalog",parentIdentifier));
            }
            this.catalogentry.ObjectType = Convert.ToInt32(objectType);
            this.catalogentry.ObjectName = objectName;
            this.catalogentry.GuidParentObject = parentIdentifier;
        }
        public PrireNorObject(String objectname, PrireNorObject parentObject, PrireNorObjectTypes objectType)
            : this(objectname, parentObject.Identifier, objectType)
        {

        }
        /// <summary>
        /// Constructor from database entry
        /// </summary>
        /// <param name="relatedEntry">Database catalog entry from where to construct the PrireNor Object</param>
        public PrireNorObject(CatalogEntry relatedEntry)
        {
            // The given entry is wrapped as is, not copied; created stays false, so a later Save
            // would insert it.
            this.catalogentry = relatedEntry;
        }
        #endregion

        #region Factory methods
        public static PrireNorObject GetExistingInstance(Guid identifier)
        {
            // The read goes through the cache.
            return FromStoredEntry(CatalogManager.GetObject(identifier));
        }
        public static PrireNorObject CreateNewInstance(PrireNorObject newObject)
        {
            // The entry is inserted and cached, and a new wrapper around the returned entry comes
            // back; the argument's own created flag is left false.
            return FromStoredEntry(CatalogManager.CreateObject(newObject.catalogentry));
        }
        /// <summary>
        /// Wraps an entry that is already in the catalog, marked as created so that Save updates it.
        /// </summary>
        private static PrireNorObject FromStoredEntry(CatalogEntry storedEntry)
        {
            PrireNorObject instance = new PrireNorObject(storedEntry);
            instance.created = true;
            return instance;
        }
        public void Save()
        {
            if (!created)
            {
                // Insert first and replace the wrapped entry with the stored one, so the update
                // and the tag refresh below run against the persisted entry.
                this.catalogentry = CatalogManager.CreateObject(this.CatalogEntry);
            }
            // The update runs even straight after an insert.
            CatalogManager.UpdateObject(this.catalogentry);
            CatalogManager.UpdateObjectTags(this.catalogentry);
            // Drop cached tags so the next read shows what the store now holds.
            this.tags = null;
            created = true;
        }

        /// <summary>
        /// Removes the current object from the catalog
        /// </summary>
        public void Drop()
        {
            // Removes the entry from both the store and the cache.
            CatalogManager.RemoveObject(this.CatalogEntry);
            dropped = true;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Updates the xml representation of the assocated entry
        /// </summary>
        /// <param name="modelObject"></param>
        public virtual void UpdateModel(Object modelObject)
        {
            //Serialize the object to XML, and update the related entry content
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            // The serializer is built for the model's runtime type, so GetModel must ask for that
            // same type to read it back.
            XmlSerializer ser = new XmlSerializer(modelObject.GetType());
            ser.Serialize(sw, modelObject);
            // The XML goes through the ContentText setter, changing only the in-memory content.
            this.ContentText = sb.ToString();
        }

        /// <summary>
        /// Gets the     xml representation of the assocated entry
        /// </summary>
        /// <param name="targetType">Type of the model to get</param>
        /// 
        private Object GetModel(Type targetType)
        {
            XmlSerializer ser = new XmlSerializer(targetType);
            // Reading ContentText may load content from the store first.
            StringReader sr = new StringReader(this.ContentText);
            return ser.Deserialize(sr);
        }
        /// <summary>
        /// Gets the model associated with the current catalog entry
        /// </summary>
        /// <typeparam name="T">Model type</typeparam>
        /// <returns>Model associated with the entry</returns>
        public virtual T GetModel<T>()
        {
            return (T) this.GetModel(typeof(T));
        }
        /// <summary>
        /// Gets the list of the child objects referenced by this PrireNor Object
        /// </summary>
        /// <returns>List of PrireNor child objects</returns>
        public List<PrireNorObject> GetChilds()
        {
            List<PrireNorObject> result = new List<PrireNorObject>();
            foreach (CatalogEntry entry in CatalogManager.GetChildObjects(this.Identifier))
            {
                // Children come from the store and are wrapped as created, so Save on them updates
                // rather than inserts.
                result.Add(FromStoredEntry(entry));
            }
            return result;
        }
        /// <summary>
        /// Gets the PrireNor Object parent of the current instance
        /// </summary>
        /// <returns></returns>
        private PrireNorObject GetParentObject()
        {
            if (this.catalogentry.GuidParentObject != Guid.Empty)
            {
                return GetExistingInstance(this.catalogentry.GuidParentObject);
            }
            return null;
        }

        /// <summary>
        /// Gets this objects list of referers.
        /// </summary>
        /// <returns>List of PrireNor Objects that are referencing this instance</returns>
        public List<PrireNorObject> GetReferers()
        {
            // Referer guids come from the store, while each entry is then read through the cache.
            List<CatalogEntry> referers = CatalogManager.GetRefererObjects(this.Identifier);
            List<PrireNorObject> result = new List<PrireNorObject>();
            foreach (CatalogEntry entry in referers)
            {
                result.Add(FromStoredEntry(entry));
            }
            return result;
        }

        public CatalogReference AddReferencedObject(PrireNorObject referencedObject)
        {
            // The reference is persisted at once through CatalogManager, independent of Save.
            return CatalogManager.AddReference(new CatalogReference(this.Identifier, referencedObject.Identifier));
        }

        public void AutoUpdateReferences()
        {
            if(!this.AllowAutomaticReferences)
            {
                throw new Exception("The type associated with this instance doesn't allow automatic references");
            }
            XmlDocument contentdocument = new XmlDocument();
            try
            {
                // The content must parse as XML before any reference definition is applied.
                contentdocument.LoadXml(this.ContentText);
            }
            catch
            {
                // A parse failure surfaces as this generic exception with its own message.
                throw new Exception("The object content related with this instance is not a well-formed xml. Check the database integrity");
            }
            // Static definitions run before dynamic ones, and the document is then written back to
            // the in-memory content as OuterXml.
            this.AutoUpdateStaticReferences(contentdocument);
            this.AutoUpdateDynamicReferences(contentdocument);
            this.ContentText = contentdocument.OuterXml;
        }
        /// <summary>
        /// Processes the static reference definitions of this instance
        /// </summary>
        /// <param name="contentdocument">Xml content related with this instance</param>
        private void AutoUpdateStaticReferences(XmlDocument contentdocument)
        {
            foreach (AutomaticReferenceDefinition referencedefinition in CatalogCache.Instance.AutomaticReferenceDefinitions[this.catalogentry.ObjectType])
            {
                // Browsing method 1 is handled here. GetElementsByTagName matches element names,
                // so SelectionXPath is used as a tag name and not evaluated as an XPath
                // expression.
                if(referencedefinition.BrowsingMethod == 1)
                {
                    XmlNodeList localcontexts = contentdocument.GetElementsByTagName(referencedefinition.SelectionXPath);
                    //For each of the context found, get the related data
                    foreach (XmlNode contextnode in localcontexts)
                    {
                        //Get references objects...
                        XmlNode contentnode = contextnode.SelectSingleNode(referencedefinition.ContentXPath);
                        // ContentXPath and ContextXPath are evaluated relative to each matched
                        // element; the registration node may be null.
                        XmlNode registrationnode = contextnode.SelectSingleNode(referencedefinition.ContextXPath);
                        // Elements without a content node are skipped.
                        if (contentnode != null)
                        {
                            this.ProcessReferenceNode((ContextStyle)referencedefinition.ContextStyle, (ContentStyle)referencedefinition.RegistrationStyle, registrationnode, contentnode, referencedefinition.RegistrationStyle);
                        }
                    }
                }
            }
        }

        private void AutoUpdateDynamicReferences(XmlDocument contentdocument)
        {
            foreach (AutomaticReferenceDefinition referencedefinition in CatalogCache.Instance.AutomaticReferenceDefinitions[this.catalogentry.ObjectType])
            {
                switch (referencedefinition.BrowsingMethod)
                {
                    //Process Dynamic 
                    case 2:

                        break;
                }
            }
        }

        private void ProcessReferenceNode(ContextStyle contextStyle, ContentStyle contentStyle, XmlNode contextNode, XmlNode contentnode, int registrationStyle)
        {
            Guid referer = this.Identifier;
        }
        #endregion

    }
}
