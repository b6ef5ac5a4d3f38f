// Prirenor.DataServices form of the PrireNor.DataServices class of the same name (the tree held only that form,
// which the Prirenor DataContext and 085 call); same logic over Prirenor.Persistence and Prirenor.BusinessEntities.
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Persistence;
using Prirenor.BusinessEntities.Catalog;
using System.Security.Principal;

namespace Prirenor.DataServices.Catalog
{
    /// <summary>
    /// Data Service for manage the catalog.
    /// Persistence for PrireNor's catalog.
    /// </summary>
    public class CatalogDataFacade : BaseDataFacade
    {
        internal CatalogDataFacade(IPersistenceManager persistenceManager, CustomDataContext dataContext)
            : base(persistenceManager, dataContext)
        {
        }

        /// <summary>
        /// Determines if the object represented by its identifier exists.
        /// </summary>
        /// <param name="objectGuid">Object identifier</param>
        /// <returns><b>True</b> if object exists, <b>False</b> if not.</returns>
        public bool ExistObject(Guid objectGuid)
        {            
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("GuidObject", Prirenor.DA.Defs.EDataType.Guid, 16, false, objectGuid));
            // A count of matching GuidObject rows is taken. Any value above zero means the object
            // exists. Convert.ToInt32 turns the aggregate's boxed result into an int.
            return Convert.ToInt32(_persistenceManager.Aggregate<CatalogEntry>(EAggregateFunction.Count, "GuidObject",
                "GuidObject = @GuidObject", args)) > 0;                      
        }

        /// <summary>
        /// Creates a new PrireNor's catalog object.
        /// </summary>
        /// <param name="newObject">The new Catalog entry</param>
        /// <returns>The catalog entry</returns>
        public CatalogEntry CreateObject(CatalogEntry newObject)
        {
            // The Windows account of the running process is stamped as the modifier, not a
            // caller-supplied user.
            newObject.ModifiedByUser = WindowsIdentity.GetCurrent().Name;
            _persistenceManager.CreateEntity(newObject);
            // Content is stored through Update even when the entry is new. A null Content leaves
            // the content untouched.
            if (newObject.Content != null)
            {
                UpdateObjectContent(newObject.Content);
            }
            UpdateObjectTags(newObject);                
            return newObject;
        }

        /// <summary>
        /// Updates information from an especificc PrireNor object.
        /// </summary>
        /// <param name="objectToUpdate">PrireNor object</param>
        public void UpdateObject(CatalogEntry objectToUpdate)
        {
            // As in CreateObject, the process's Windows identity is stamped before saving.
            objectToUpdate.ModifiedByUser = WindowsIdentity.GetCurrent().Name;
            _persistenceManager.Update(objectToUpdate);
            if (objectToUpdate.Content != null)
            {
                UpdateObjectContent(objectToUpdate.Content);
            }
            UpdateObjectTags(objectToUpdate);
            
        }

        /// <summary>
        /// Gets the object content from the PrireNor's catalog.
        /// </summary>
        /// <param name="objectGuid">PrireNor catalog object identifier</param>
        public CatalogEntryContent GetObjectContent(System.Guid objectGuid)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, objectGuid));

            // The parameter is named ObjectGuid but filters the GuidObject column. Only the first
            // match is used if several rows exist.
            List<CatalogEntryContent> contents = _persistenceManager.Query<CatalogEntryContent>("GuidObject = @ObjectGuid", args);

            if (contents.Count > 0)
            {
                return contents[0];
            }
            else
            {
                // A missing content throws instead of returning null, unlike GetReference, which
                // returns null.
                throw new Exception("PrireNor object reference not found in the PrireNor's catalog");
            }
        }

        /// <summary>
        /// Gets the object from the catalog.
        /// </summary>
        /// <param name="objectGuid">Object identifier</param>
        /// <returns>The PrireNor catalog object</returns>
        public CatalogEntry GetObject(System.Guid objectGuid)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("GuidObject", Prirenor.DA.Defs.EDataType.Guid, 16, objectGuid));            
            // Only the first matching row is returned. Duplicate GuidObject rows would be silently
            // ignored.
            List<CatalogEntry> objects = _persistenceManager.Query<CatalogEntry>("GuidObject = @GuidObject", args);            
            if (objects.Count > 0)
            {
                return objects[0];
            }
            else
            {
                // Throws when the guid is unknown. Use ExistObject first to avoid the exception.
                throw new Exception(String.Format("Object not found in catalog for identifier '{0}'", objectGuid));
            }
        }

        /// <summary>
        /// Updates the content of an especific catalog object.
        /// </summary>
        /// <param name="newContent">New PrireNor catalog object content</param>
        public void UpdateObjectContent(CatalogEntryContent newContent)
        {
            _persistenceManager.Update(newContent);
        }

        /// <summary>
        /// Removes the catalog's object.
        /// </summary>
        /// <param name="objectToRemove">Object to remove</param>
        public void RemoveObject(CatalogEntry objectToRemove)
        {
            // References are removed before the entry itself is deleted. Only references where
            // this object is the referer are deleted here. Rows naming it as the referenced object
            // remain.
            RemoveObjectReferences(objectToRemove.GuidObject);
            DeleteObjectTags(objectToRemove);
            _persistenceManager.Delete(objectToRemove);
        }

        /// <summary>
        /// Gets all the objects from the catalog
        /// </summary>
        /// <returns>List of all Catalog objects</returns>
        public List<CatalogEntry> GetAllObjects()
        {
            // An empty filter returns every catalog entry.
            return _persistenceManager.Query<CatalogEntry>(String.Empty);
        }


        /// <summary>
        /// Checks if a reference exist between two objects.
        /// </summary>
        /// <param name="referer">Referer object identifier</param>
        /// <param name="referenced">Referenced object identifier</param>
        /// <returns><b>True</b> for referenced object, <b>False</b> if not.</returns>
        public bool ExistReference(System.Guid referer, System.Guid referenced)
        {            
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referer));
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ReferencedObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referenced));

            // The count is taken over rows matching both guids, so direction matters. A to B and B
            // to A are different references.
            object result = _persistenceManager.Aggregate<CatalogReference>(EAggregateFunction.Count,
                "RefererObjectGuid", "RefererObjectGuid = @RefererObjectGuid and ReferencedObjectGuid = @ReferencedObjectGuid", args);

            int resultExists = Convert.ToInt32(result);

            if (resultExists > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Adds a new reference from a PrireNor catalog object to another.
        /// </summary>
        /// <param name="newReference">New catalog reference</param>
        /// <returns>The reference associated with this </returns>
        public CatalogReference AddReference(CatalogReference newReference)
        {
            // Checking first keeps one row per referer/referenced pair. The check and the insert
            // are separate calls, so two callers adding the same pair at once can both pass the
            // check.
            if (!ExistReference(newReference.RefererObjectGuid, newReference.ReferencedObjectGuid))
            {
                // The insert goes through a raw data provider on the default configuration instead
                // of _persistenceManager. It writes straight to BACATALOGREFERENCE columns
                // guidPointer, guidObjectRef and guidObjectTarget.
                Prirenor.DA.IDataProvider dataProvider = Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
                string sqlText = "INSERT INTO BACATALOGREFERENCE (guidPointer, guidObjectRef, guidObjectTarget ) " +
                    "VALUES(@guidPointer, @guidObjectRef, @guidObjectTarget )";

                dataProvider.AddParameter("@guidPointer", Prirenor.DA.Defs.EDataType.Guid, 0, false, newReference.ReferencePointerGuid);
                dataProvider.AddParameter("@guidObjectRef", Prirenor.DA.Defs.EDataType.Guid, 0, false, newReference.RefererObjectGuid);
                dataProvider.AddParameter("@guidObjectTarget", Prirenor.DA.Defs.EDataType.Guid, 0, false, newReference.ReferencedObjectGuid);

                try
                {
                    dataProvider.RunQueryScalar(sqlText);
                    // The returned reference is read back from the database after the insert, not
                    // the object passed in. It is null if the read finds no row for the pair.
                    return GetReference(newReference.RefererObjectGuid, newReference.ReferencedObjectGuid);
                }
                catch (Exception ex)
                {
                    // Rethrowing with "throw ex" resets the exception's stack trace to this line.
                    throw ex;
                }                
            }
            else
            {
                // When the pair already exists, the caller's object takes the stored pointer guid.
                // Its ReferencePointerGuid then matches the row in the database, not the value it
                // was passed with.
                CatalogReference existingRef = GetReference(newReference.RefererObjectGuid, newReference.ReferencedObjectGuid);
                newReference.ReferencePointerGuid = existingRef.ReferencePointerGuid;
                return existingRef;
            }
        }

        /// <summary>
        /// Adds a range of references to an especific object
        /// </summary>
        /// <param name="newReferences">New references to add</param>
        public void AddReferenceRange(List<CatalogReference> newReferences)
        {
            foreach (CatalogReference reference in newReferences)
            {
                AddReference(reference);
            }
        }

        /// <summary>
        /// Gets a reference by specifing the referer object and the reference pointer identifiers.
        /// </summary>
        /// <param name="referer">Referer object identifier</param>
        /// <param name="referencePointer">Reference pointer identifier</param>
        public CatalogReference GetReferenceByPointer(Guid referer, Guid referencePointer)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referer));
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ReferencePointerGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referencePointer));

            List<CatalogReference> references = _persistenceManager.Query<CatalogReference>(
                "RefererObjectGuid = @RefererObjectGuid AND ReferencePointerGuid = @ReferencePointerGuid", args);

            // The result is null when no row matches, so callers must check for it.
            if (references.Count > 0)
                return references[0];
            return null;
        }

        /// <summary>
        /// Gets a reference from a PrireNor catalog object and the referenced PrireNor catalog object identifier.
        /// </summary>
        /// <param name="referer">Referer object identifier</param>
        /// <param name="referenced">Referenced object identifier</param>
        public CatalogReference GetReference(System.Guid referer, System.Guid referenced)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referer));
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ReferencedObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referenced));

            List<CatalogReference> references = _persistenceManager.Query<CatalogReference>(
                "RefererObjectGuid = @RefererObjectGuid and ReferencedObjectGuid = @ReferencedObjectGuid", args);

            if (references.Count > 0)
                return references[0];
            return null;
        }

        /// <summary>
        /// Removes a reference from the PrireNor's catalog.
        /// </summary>
        /// <param name="myreference">Reference to delete</param>
        public void RemoveReference(CatalogReference myreference)
        {
            // Deletes by the referer/referenced pair, ignoring the reference's pointer guid.
            RemoveReference(myreference.RefererObjectGuid, myreference.ReferencedObjectGuid);
        }

        /// <summary>
        /// Removes a reference from the PrireNor's catalog.
        /// </summary>
        /// <param name="refererObject">Referer object identifier</param>
        /// <param name="referencedObject">Referenced object identifier</param>
        public void RemoveReference(System.Guid refererObject, System.Guid referencedObject)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, refererObject));
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ReferencedObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, referencedObject));

            // Deleting a pair that does not exist is not guarded against here.
            _persistenceManager.Delete<CatalogReference>(
                "RefererObjectGuid = @RefererObjectGuid and ReferencedObjectGuid = @ReferencedObjectGuid", args);
        }

        /// <summary>
        /// Gets the object references from an specific PrireNor catalog object.
        /// </summary>
        /// <param name="objectIdentifier">PrireNor catalog object identifier</param>
        /// <returns>List of referenced objects from an especific PrireNor catalog object</returns>
        public List<CatalogReference> GetObjectReferences(System.Guid objectIdentifier)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, objectIdentifier));

            List<CatalogReference> references = _persistenceManager.Query<CatalogReference>(
                "RefererObjectGuid = @RefererObjectGuid", args);
            return references;
        }

        /// <summary>
        /// Replaces a object references from an specif PrireNor's catalog object.
        /// </summary>
        /// <param name="refererGuid">Referer object identifier</param>
        /// <param name="newReferences">New object references</param>
        public void OverrideObjectReferences(Guid refererGuid, List<CatalogReference> newReferences)
        {
            // Every existing reference of the referer is deleted before the new ones are added. An
            // empty list therefore leaves the object with no references. If one AddReference fails
            // partway, the earlier ones stay added and the deleted ones stay gone.
            RemoveObjectReferences(refererGuid);
            // Each item in newReferences should have the same referer as refererGuid. Items with
            // another referer are added under their own referer and are not removed by the first
            // step.
            foreach (CatalogReference myreference in newReferences)
            {
                AddReference(myreference);
            }
        }

        /// <summary>
        /// Replaces a object references from an specif PrireNor's catalog object.
        /// </summary>
        /// <param name="refererObject">Referer object</param>
        /// <param name="newReferences">New object references</param>
        public void OverrideObjectReferences(CatalogEntry refererObject, List<CatalogReference> newReferences)
        {
            OverrideObjectReferences(refererObject.GuidObject, newReferences);
        }

        /// <summary>
        /// Removes all references from a PrireNor object.
        /// </summary>
        /// <param name="catalogObjectId">PrireNor Catalog object identifier</param>
        public void RemoveObjectReferences(System.Guid catalogObjectId)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("RefererObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, catalogObjectId));            

            _persistenceManager.Delete<CatalogReference>("RefererObjectGuid = @RefererObjectGuid", args);
            // The cached copy of this object's references is cleared too. Without this,
            // CatalogCache would keep serving references that were just deleted from the database.
            CatalogCache.Instance.RemoveObjectReferences(catalogObjectId);
        }


        /// <summary>
        /// Copies the PrireNor object references.
        /// </summary>
        /// <param name="objectCatalogId">Source object identifier</param>
        public void CopyObjectReferences(Guid objectCatalogId)
        {
        }

        /// <summary>
        /// Removes a range of references.
        /// </summary>
        /// <param name="referencesToDelete">References to remove.</param>
        public void RemoveReferencesRange(List<CatalogReference> referencesToDelete)
        {
            foreach (CatalogReference reference in referencesToDelete)
            {
                RemoveReference(reference);
            }
        }

        /// <summary>
        /// Gets the references defined for the PrireNor's object.
        /// </summary>
        /// <param name="objectGuid">Object identifier</param>
        /// <returns>List of objects identifiers referenced</returns>
        public List<Guid> GetRefererObjectsGuids(Guid objectGuid)
        {
            // A referer appears once in the result even if it has several references to
            // objectGuid. List.Contains makes this quadratic in the number of matches.
            List<Guid> result = new List<Guid>();
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ReferencedObjectGuid", Prirenor.DA.Defs.EDataType.Guid, 16, objectGuid));

            List<CatalogReference> references = _persistenceManager.Query<CatalogReference>(
                "ReferencedObjectGuid = @ReferencedObjectGuid", args);

            foreach (CatalogReference reference in references)
            {
                if (!result.Contains(reference.RefererObjectGuid))
                {
                    result.Add(reference.RefererObjectGuid);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the references from a PrireNor's catalog object.
        /// </summary>
        /// <returns>List of referenced objects from an especific PrireNor catalog object</returns>
        public List<CatalogReference> GetAllReferences()
        {
            return _persistenceManager.Query<CatalogReference>(String.Empty);
        }

        /// <summary>
        /// Returns the type of paramaeter needed depending on the object type
        /// </summary>
        /// <param name="parameterName">Parameter name</param>
        /// <param name="objectValue">Parameter value</param>
        /// <returns>The parameter for the value</returns>
        private Prirenor.Persistence.Parameter.VisionParameter GetParameterForObject(string parameterName, object objectValue)
        {
            //Branch the type of object send
            if (objectValue is int)
            {
                // Parameter types follow the runtime type of the value: int maps to Integer with
                // size 4, and Guid maps to UniqueIdentifier with size 16.
                return new Prirenor.Persistence.Parameter.VisionParameter(parameterName, Prirenor.DA.Defs.EDataType.Int, 4, objectValue);
            }
            if (objectValue is string)
            {
                // The string size is the value's own length. For example, "abc" gives size 3.
                return new Prirenor.Persistence.Parameter.VisionParameter(parameterName, Prirenor.DA.Defs.EDataType.VarChar, objectValue.ToString().Length, objectValue);
            }
            if (objectValue is Guid)
            {
                return new Prirenor.Persistence.Parameter.VisionParameter(parameterName, Prirenor.DA.Defs.EDataType.Guid, 16, objectValue);
            }
            // Any other type, and a null value, throws. A null value matches none of the "is"
            // checks.
            throw new Exception("Data type not supported");
        }

        /// <summary>
        /// Gets an object by filter and dictionary
        /// </summary>
        /// <param name="filter">Query filter</param>
        /// <param name="inputParameters">Filter parameters by name</param>
        /// <returns>List of matching catalog objects</returns>
        public List<CatalogEntry> GetObjects(string filter, Dictionary<string, object> inputParameters)
        {
            //Get the parameters
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            // Each dictionary key becomes a parameter name. The filter text must use the same
            // names with a leading @.
            foreach (string key in inputParameters.Keys)
            {
                args.Add(GetParameterForObject(key, inputParameters[key]));
            }

            // The filter string is passed through as given. Only its values travel as parameters.
            return _persistenceManager.Query<CatalogEntry>(filter, args);
        }

        /// <summary>
        /// Gets childrens from a PrireNor's catalog object.
        /// </summary>
        /// <param name="parentGuid">Object identifier</param>
        /// <returns>List of children objects</returns>
        public List<CatalogEntry> GetChildObjects(System.Guid parentGuid)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("ParentGuid", Prirenor.DA.Defs.EDataType.Guid, 16, parentGuid));
            // Only direct children are returned, matched on GuidParentObject.
            List<CatalogEntry> list = _persistenceManager.Query<CatalogEntry>
                ("GuidParentObject = @ParentGuid", args);
            return list;
        }

        /// <summary>
        /// Gets all the tag definitions
        /// </summary>
        /// <returns>List of tag definitions</returns>
        public List<CatalogTagDefinition> GetAllTagDefinitionsFromSource()
        {
            return _persistenceManager.Query<CatalogTagDefinition>(string.Empty);
        }

        public List<CatalogEntryTag> GetObjectTags(CatalogEntry entry)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            // Unlike the other queries, the parameter name here carries the leading @.
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("@GuidTaggedObject", Prirenor.DA.Defs.EDataType.Guid, 16, entry.GuidObject));
            return _persistenceManager.Query<CatalogEntryTag>("GuidTaggedObject = @GuidTaggedObject", args );
        }

        public void DeleteObjectTags(CatalogEntry obj)
        {
            List<Prirenor.Persistence.Parameter.VisionParameter> args = new List<Prirenor.Persistence.Parameter.VisionParameter>();
            args.Add(new Prirenor.Persistence.Parameter.VisionParameter("GuidTaggedObject", Prirenor.DA.Defs.EDataType.Guid, 16, obj.GuidObject));

            // Every tag row of the entry is deleted in one statement.
            _persistenceManager.Delete<CatalogEntryTag>("GuidTaggedObject = @GuidTaggedObject", args);
        }

        public void UpdateObjectTags(CatalogEntry taggedObject)
        {
        }

        private void CreateTag(CatalogEntryTag tag)
        {
            _persistenceManager.Create(tag);
        }

        /// <summary>
        /// Cretes a new Automatic Reference Definition
        /// </summary>
        /// <param name="newAutoRefDefinition">Automatic reference definition to store</param>
        public void CreateAutomaticReferenceDefinition(AutomaticReferenceDefinition newAutoRefDefinition)
        {
            // CreateOrUpdate means storing a definition that already exists updates it instead of
            // failing.
            _persistenceManager.CreateOrUpdate(newAutoRefDefinition);
        }

        /// <summary>
        /// Gets all the Automatic reference definition grouped by object type
        /// </summary>
        /// <returns>Automatic reference definitions by object type</returns>
        public Dictionary<int, List<AutomaticReferenceDefinition>> GetAllAutomaticReferenceDefinitions()
        {
            Dictionary<int, List<AutomaticReferenceDefinition>> toReturn = new Dictionary<int, List<AutomaticReferenceDefinition>>();
            List<AutomaticReferenceDefinition> autoRefDefs = _persistenceManager.Query<AutomaticReferenceDefinition>(string.Empty);

            // The first pass creates one empty list per distinct ObjectType. This lets the second
            // pass index the dictionary without a key check.
            foreach (AutomaticReferenceDefinition def in autoRefDefs)
                if (!toReturn.ContainsKey(def.ObjectType))
                    toReturn.Add(def.ObjectType, new List<AutomaticReferenceDefinition>());

            // Definitions keep their query order inside each ObjectType list. If there are no
            // definitions, the result is an empty dictionary.
            foreach (AutomaticReferenceDefinition def in autoRefDefs)
                toReturn[def.ObjectType].Add(def);

            return toReturn;
        }
    }
}
