using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Catalog;
using Prirenor.DataServices;
using Prirenor.DataServices.Catalog;
using Prirenor.DA;

namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// Reads of single objects and references go through the cache; create, update and remove write
    /// to the data source first and then keep the cache in step.
    /// </summary>
    public static class CatalogManager
    {
        #region Object Control

        /// <summary>
        /// Existance test of a specific object
        /// </summary>
        /// <param name="objectGuid">Object GUID</param>
        /// <returns>TRUE if the object with the specified GUID exists</returns>
        public static bool ExistObject(Guid objectGuid)
        {
            // A cache hit answers directly; otherwise the data source is asked.
            if(CatalogCache.Instance.ContainsObject(objectGuid))
            {
                return true;
            }
            return DataContext.Catalog.ExistObject(objectGuid);
        }
        /// <summary>
        /// Gets a specific object from the repository
        /// </summary>
        /// <param name="objectGuid">Object GUID</param>
        /// <returns>Found object from the repository</returns>
        public static CatalogEntry GetObject(Guid objectGuid)
        {
            //First try to look the object on the cache
            return CatalogCache.Instance.GetObject(objectGuid);
        }
        /// <summary>
        /// Gets a specific object from the repository
        /// </summary>
        /// <param name="objectGuid">Object GUID</param>
        /// <returns>Found object from the repository</returns>
        public static CatalogEntry GetObjectFromSource(Guid objectGuid)
        {
            //Always get the object from the Datasource
            return DataContext.Catalog.GetObject(objectGuid);
        }

        /// <summary>
        /// Gets a specific group of objects from the repository
        /// </summary>
        /// <param name="filter">Filter applied by the provider</param>
        /// <param name="parameters">Specific dictionary of parameters of the filter</param>
        /// <returns>Found object from the repository</returns>
        public static List<CatalogEntry> GetObjects(string filter, Dictionary<string, Object> parameters)
        {
            return DataContext.Catalog.GetObjects(filter, parameters);
        }

        /// <summary>
        /// Creates a new object entry.
        /// </summary>
        /// <param name="newObject">Catalog entry from where to define the new record to persist</param>
        /// <returns></returns>
        public static CatalogEntry CreateObject(CatalogEntry newObject)
        {
            // The entry returned by the data source, not the one passed in, is cached and
            // returned, so callers should keep the result.
            CatalogEntry entry = DataContext.Catalog.CreateObject(newObject);
            CatalogCache.Instance.AddObject(entry);
            return entry;
        }

        /// <summary>
        /// Updates an existing object
        /// </summary>
        /// <param name="objectToUpdate">Prirenor Catalog Entry to update</param>
        public static void UpdateObject(CatalogEntry objectToUpdate)
        {
            DataContext.Catalog.UpdateObject(objectToUpdate);
            CatalogCache.Instance.UpdateObject(objectToUpdate);
        }
        /// <summary>
        /// Removes an object and all it's included tags and references
        /// </summary>
        /// <param name="objectToDelete"></param>
        public static void RemoveObject(CatalogEntry objectToDelete)
        {
            // The cache is cleared only after the data source removal succeeds; a failing removal
            // leaves the cache unchanged.
            DataContext.Catalog.RemoveObject(objectToDelete);
            CatalogCache.Instance.RemoveObject(objectToDelete);
        }
        #endregion

        #region Content Control

        /// <summary>
        /// Gets the content of a given object guid or null of the content is not set
        /// </summary>
        /// <param name="objectGuid">Source Object Guid</param>
        /// <returns>Associated Object Content (null if empty)</returns>
        public static CatalogEntryContent GetObjectContent(Guid objectGuid)
        {
            return DataContext.Catalog.GetObjectContent(objectGuid);
        }

        public static void UpdateObjectContent(CatalogEntryContent newContent)
        {
            DataContext.Catalog.UpdateObjectContent(newContent);
        }
        #endregion

        #region Copy Methods
        /// <summary>
        /// Copies a specified object to the same level (PARENT) of the source, and renames the instance with the
        /// new name
        /// </summary>
        /// <param name="objectToCopy">Source object</param>
        /// <param name="newName">New PrireNorObject name</param>
        /// <returns>Copied object</returns>
        public static CatalogEntry CopyObject(CatalogEntry objectToCopy, String newName)
        {
            //First clone the entry object
            CatalogEntry newEntry = new CatalogEntry();
            newEntry.DeployOnParent = objectToCopy.DeployOnParent;
            newEntry.GuidParentObject = objectToCopy.GuidParentObject;
            newEntry.ObjectType = objectToCopy.ObjectType;
            newEntry.ObjectName = newName;
            newEntry = CreateObject(newEntry);
            //References ... copy all object references from the source to the clone (Maintaining the reference pointers)            
            List < CatalogReference > referencestocopy = CatalogManager.GetObjectReferences(objectToCopy.GuidObject);
            // References fetched from the source are re-pointed at the new object in place before
            // being added, so the referenced objects and pointers stay the same.
            foreach(CatalogReference newReference in referencestocopy)
            {
                newReference.RefererObjectGuid = newEntry.GuidObject;
            }
            CatalogManager.AddReferences(referencestocopy);
            {
                //Copy the object content to the new object
                CatalogEntryContent newContent = CatalogManager.GetObjectContent(objectToCopy.GuidObject);
                // Uses the source content record itself with its guid swapped, so the copy carries
                // the same text.
                if (newContent != null)
                {
                    newContent.GuidObject = newEntry.GuidObject;

                    CatalogManager.UpdateObjectContent(newContent);
                }
            }

            return newEntry;

        }

        /// <summary>
        /// Copies a specified object to the same level (PARENT) of the source, and renames the instance with the
        /// default copy name (CopyOf{0}
        /// </summary>
        /// <param name="objectToCopy">Source object</param>
        /// <returns>Copied object</returns>
        public static CatalogEntry CopyObject(CatalogEntry objectToCopy)
        {
            // For example a source named Pump becomes CopyOfPump; no check is made that this name
            // is unused.
            return CopyObject(objectToCopy, "CopyOf" + objectToCopy.ObjectName);
        }

        #endregion

        #region Child Catalog Members

        /// <summary>
        /// Gets a list with child objects from a given parent guid
        /// </summary>
        /// <param name="parentGuid">Parent object guid</param>
        /// <returns>List of child objects</returns>
        public static List<CatalogEntry> GetChildObjects(Guid parentGuid)
        {
            return DataContext.Catalog.GetChildObjects(parentGuid);
        }

        #endregion

        #region Referenced Object Members

        public static bool ExistReference(Guid referer, Guid referenced)
        {
            return DataContext.Catalog.ExistReference(referer, referenced);
        }

        public static CatalogReference AddReference(CatalogReference newReference)
        {
            return DataContext.Catalog.AddReference(newReference);
        }

        /// <summary>
        /// Returns the same list that was passed in.
        /// </summary>
        public static List<CatalogReference> AddReferences(List<CatalogReference> newReferences)
        {
            DataContext.Catalog.AddReferenceRange(newReferences);
            return newReferences;
        }
        /// <summary>
        /// Gets the Reference Entry associated to a specific reference pointer (GuidId) formed of
        /// [Referer][Reference]
        /// </summary>
        /// <param name="referer">References the referer object</param>
        /// <param name="referenced">References the referenced object</param>
        /// <returns>CatalogReference entry related to this pair</returns>
        public static CatalogReference GetReference(Guid referer, Guid referenced)
        {
            //First try to get the object from the cahce
            return CatalogCache.Instance.GetReference(referer, referenced);
        }

        /// <summary>
        /// Gets a Catalog Reference entry based on the pointer informed
        /// </summary>
        /// <param name="referer">References the referer object</param>
        /// <param name="referencePointer">Reference pointer</param>
        /// <returns>CatalogReference entry related to this pointer</returns>
        public static CatalogReference GetReferenceByPointer(Guid referer, Guid referencePointer)
        {
            return DataContext.Catalog.GetReferenceByPointer(referer, referencePointer);
        }

        /// <summary>
        /// Gets the Reference Entry associated to a specific reference pointer (GuidId) formed of
        /// [Referer][Reference]
        /// </summary>
        /// <param name="referer">References the referer object</param>
        /// <param name="referenced">References the referenced object</param>
        /// <returns>CatalogReference entry related to this pair</returns>
        public static CatalogReference GetReferenceFromSource(Guid referer, Guid referenced)
        {
            return DataContext.Catalog.GetReference(referer, referenced);
        }

        /// <summary>
        /// Gets all referenced objects for a specified referer object guid
        /// </summary>
        /// <param name="refererObjectGuid"></param>
        /// <returns></returns>
        public static List<CatalogReference> GetObjectReferences(Guid refererObjectGuid)
        {
            return DataContext.Catalog.GetObjectReferences(refererObjectGuid);
        }

        /// <summary>
        /// Gets the list of guids that are referencing a specified source reference
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static List<Guid> GetRefererObjectGuids(Guid objectGuid)
        {
            return DataContext.Catalog.GetRefererObjectsGuids(objectGuid);
        }

        /// <summary>
        /// Gets the list of entries that are referencing a specified source reference
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public static List<CatalogEntry> GetRefererObjects(Guid objectGuid)
        {
            List<CatalogEntry> objects = new List<CatalogEntry>();
            // Each referer guid is resolved through the cache one at a time, so the result order
            // follows the guid list.
            foreach (Guid entrytoadd in CatalogManager.GetRefererObjectGuids(objectGuid))
            {
                objects.Add(CatalogManager.GetObject(entrytoadd));
            }
            return objects;
        }

        /// <summary>
        /// Gets the list of entries that are referencing a specified source reference
        /// </summary>
        /// <param name="catalogObject"></param>
        /// <returns></returns>
        public static List<CatalogEntry> GetRefererObjects(CatalogEntry catalogObject)
        {
            return GetRefererObjects(catalogObject.GuidObject);
        }

        /// <summary>
        /// Gets the list of guids that are referencing a specified source reference coming from the original DataSource
        /// </summary>
        /// <param name="catalogObject"></param>
        /// <returns></returns>
        public static List<Guid> GetRefererObjectsGuids(CatalogEntry catalogObject)
        {
            return DataContext.Catalog.GetRefererObjectsGuids(catalogObject.GuidObject);
        }

        /// <summary>
        /// Removes a referenced object
        /// </summary>
        /// <param name="myreference"></param>
        public static void RemoveReference(CatalogReference myreference)
        {
            DataContext.Catalog.RemoveReference(myreference);
        }

        /// <summary>
        /// Removes a list of referenced objects
        /// </summary>
        /// <param name="referencesToDelete"></param>
        public static void RemoveReferenceRange(List<CatalogReference> referencesToDelete)
        {
            DataContext.Catalog.RemoveReferencesRange(referencesToDelete);
        }

        /// <summary>
        /// Removes all references related with a given object guid
        /// </summary>
        /// <param name="objectGuid">Object GUID</param>
        public static void RemoveObjectReferences(Guid objectGuid)
        {
            DataContext.Catalog.RemoveObjectReferences(objectGuid);
        }

        /// <summary>
        /// Removes all references related with a given object
        /// </summary>
        /// <param name="catalogObject">Source Catalog Object</param>
        public static void RemoveObjectReferences(CatalogEntry catalogObject)
        {
            CatalogManager.RemoveObjectReferences(catalogObject.GuidObject);
        }

        /// <summary>
        /// Adds a new reference to the current list (avoiding duplications)
        /// </summary>
        /// <param name="references">Reference List</param>
        /// <param name="refererGuid">Referer Object Guid</param>
        /// <param name="referencedObjectGuid">Referenced object guid</param>
        /// <returns>CatalogObject reference added</returns>
        public static CatalogReference AddReferenceToReferenceList(List<CatalogReference> references, Guid refererGuid, Guid referencedObjectGuid)
        {
            // A matching pair already in the list is returned as is; only a missing pair is
            // created and appended.
            CatalogReference newReference = references.Find(reference => reference.RefererObjectGuid == refererGuid &&
                    reference.ReferencedObjectGuid == referencedObjectGuid);
            if (newReference == null)
            {
                newReference = new CatalogReference(refererGuid, referencedObjectGuid);
                references.Add(newReference);
            }
            return newReference;
        }

        #endregion

        #region Catalog Tags Members
        /// <summary>
        /// Gets all catalog tag definitions from the current source
        /// </summary>
        /// <returns>List of tag definitions from the current source</returns>
        public static List<CatalogTagDefinition> GetAllTagDefinitionsFromSource()
        {
            return DataContext.Catalog.GetAllTagDefinitionsFromSource();
        }
        /// <summary>
        /// Gets the default tags associated with an object
        /// </summary>
        /// <param name="taggedObject">Source Catalog Entry</param>
        /// <returns>List of catalog entry tags</returns>
        public static List<CatalogEntryTag> GetDefaultObjectTags(CatalogEntry taggedObject)
        {
            List<CatalogEntryTag> tags = new List<CatalogEntryTag>();
            List<CatalogTagDefinition> defs = CatalogCache.Instance.TagDefinitions[taggedObject.ObjectType];
            // Each default tag has an empty value and the object guid of the entry, so the entry
            // must have its guid before this is called.
            for (int i = 0; i < defs.Count; i++)
            {
                tags.Add(new CatalogEntryTag(defs[i].IdTagDefinition, taggedObject.GuidObject, String.Empty));
            }

            return tags;
        }
        /// <summary>
        /// Gets all tags related with a specific object
        /// </summary>
        /// <param name="entry">Object for which to find tags</param>
        /// <returns>List of tags</returns>
        public static List<CatalogEntryTag> GetObjectTags(CatalogEntry entry)
        {
            return DataContext.Catalog.GetObjectTags(entry);
        }

        /// <summary>
        /// Refreshes object tags cleaning an adding considering the
        /// object definition
        /// </summary>
        /// <param name="taggedObject">Source object</param>
        public static void UpdateObjectTags(CatalogEntry taggedObject)
        {
            DataContext.Catalog.UpdateObjectTags(taggedObject);
        }
        #endregion

        #region Catalog Methods
        public static void OverrideObjectReferences(CatalogEntry refererObject, List<CatalogReference> referencesToOverride)
        {
            DataContext.Catalog.OverrideObjectReferences(refererObject, referencesToOverride);
        }

        public static void OverrideObjectReferences(Guid refererObjectGuid, List<CatalogReference> referencesToOverride)
        {
            DataContext.Catalog.OverrideObjectReferences(refererObjectGuid, referencesToOverride);
        }
        #endregion

    }
}
