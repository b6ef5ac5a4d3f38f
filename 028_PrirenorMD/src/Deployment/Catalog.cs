/*
 * Holds the lists that make up a catalog: objects, references, index values, index objects,
 * localizable properties and advises. Every list property creates its list on first read, so reads
 * never return null. That holds even after Clear or Dispose, which only drop the references; the
 * next read starts a fresh empty list. GetHashCode combines per-item hashes with XOR over objects,
 * references, index values and index objects. Localizable properties and advises are left out, so
 * the result depends on content but not on order.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using System;
using System.Collections.Generic;
using PrireNor.PL.Entities.Validations.Advise;

namespace Prirenor.MD.Deployment
{
    public class Catalog : System.IDisposable, IDependencyContent
    {
        List<CatalogObject> _objects;
        List<Reference> _references;
        List<IndexValue> _indexValues;
        List<IndexObject> _indexObjects;
        List<LocalizableProperty> _localizableProperties;
        /// <summary>
        /// No constructor sets this; it is filled only through the Advises property.
        /// </summary>
        AdviseDictionary _advises;

        public Catalog()
        {

        }

        /// <summary>
        /// The lists are stored as given, not copied, so changes made through the caller's
        /// references show up here; index objects stay null until first read.
        /// </summary>
        public Catalog(List<CatalogObject> objects, List<Reference> references, List<IndexValue> indexValues, List<LocalizableProperty> localizableProperties)
        {
            _objects = objects;
            _references = references;
            _indexValues = indexValues;
            _localizableProperties = localizableProperties;
        }

        public Catalog(List<CatalogObject> objects, List<Reference> references, List<IndexValue> indexValues, List<LocalizableProperty> localizableProperties, List<IndexObject> indexObjects)
        {
            _objects = objects;
            _references = references;
            _indexValues = indexValues;
            _localizableProperties = localizableProperties;
            _indexObjects = indexObjects;
        }

        /// <summary>
        /// Same as Dispose: the field references go, but the lists themselves are not emptied, so
        /// anyone still holding one keeps its items.
        /// </summary>
        public void  Clear()
        {
            Dispose();
        }
        public void Dispose()
        {
            Dispose(true);
        }

        ~Catalog()
        {
            Dispose(false);
        }

        /// <summary>
        /// The disposing flag is not read; explicit and finalizer calls do the same thing, nulling
        /// every field.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _objects = null;
            _references = null;
            _localizableProperties = null;
            _indexValues = null;
            _indexObjects = null;
            _advises = null;
        }
        #region Properties

        public List<CatalogObject> Objects
        {
            get
            {
                if (_objects == null)
                {
                    _objects = new List<CatalogObject>();
                }
                return _objects;
            }
        }

        public List<Reference> References
        {
            get
            {
                if (_references == null)
                {
                    _references = new List<Reference>();
                }
                return _references;
            }

        }

        public List<IndexValue> IndexValues
        {
            get
            {
                if (_indexValues == null)
                {
                    _indexValues = new List<IndexValue>();
                }
                return _indexValues;
            }
        }

        public List<IndexObject> IndexObjects
        {
            get
            {
                if (_indexObjects == null)
                {
                    _indexObjects = new List<IndexObject>();
                }
                return _indexObjects;
            }
        }

        public List<LocalizableProperty> LocalizableProperties
        {
            get
            {
                if (_localizableProperties == null)
                {
                    _localizableProperties = new List<LocalizableProperty>();
                }
                return _localizableProperties;
            }
        }


        public AdviseDictionary Advises
        {
            get
            {
                if (_advises == null)
                {
                    _advises = new AdviseDictionary();
                }
                return _advises;
            }
        }

        /// <summary>
        /// Each item's hash is XORed into a running value that starts at 0, so an empty catalog
        /// gives 0. Order doesn't matter: hashes 5 then 3 give 5^3 = 6, and 3 then 5 give 6 too.
        /// Duplicates cancel: an item with hash 5 present twice adds 5^5 = 0. Reading the list
        /// properties here creates any missing list, and the value changes whenever the lists'
        /// content does.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;

            foreach (CatalogObject catalogObject in Objects)
            {
                result = result ^ GetHashCode(catalogObject);
            }

            foreach (Reference reference in References)
            {
                result = result ^ GetHashCode(reference);
            }

            foreach (IndexValue tag in IndexValues)
            {
                result = result ^ GetHashCode(tag);
            }

            foreach (IndexObject index in IndexObjects)
            {
                result = result ^ GetHashCode(index);
            }

            return result;
        }

        private int GetHashCode(IndexObject index)
        {
            return index.IndexName.GetHashCode() ^
                        index.Root.GetHashCode() ^
                           index.SourceGuid.GetHashCode() ^
                            index.TargetGuid.GetHashCode() ^
                            index.Deleted.GetHashCode()
                        ;
        }

        private int GetHashCode(IndexValue tag)
        {
            return tag.Deleted.GetHashCode() ^
                tag.IndexName.GetHashCode() ^
                tag.ObjectId.GetHashCode() ^
                tag.Root.GetHashCode() ^
                tag.TagType.GetHashCode() ^
                tag.Value.GetHashCode();
        }

        /// <summary>
        /// Fields are XORed together, so two fields with equal hashes cancel: a reference whose
        /// Pointer and Target are the same Guid contributes as though neither were there.
        /// </summary>
        private int GetHashCode(Reference reference)
        {
            return reference.Deleted.GetHashCode() ^
                   reference.Pointer.GetHashCode() ^
                   reference.Referrer.GetHashCode() ^
                   reference.Target.GetHashCode() ^
                   reference.Root.GetHashCode();
        }

        private int GetHashCode(CatalogObject catalogObject)
        {
            int result = catalogObject.Deleted.GetHashCode() ^
                       catalogObject.ChangeSetId.GetHashCode() ^
                       catalogObject.ContentFormat.GetHashCode() ^
                       catalogObject.DeployOnParent.GetHashCode() ^
                       catalogObject.Id.GetHashCode() ^
                       catalogObject.ModifiedByUser.GetHashCode() ^
                       catalogObject.ModifiedDate.GetHashCode() ^
                       catalogObject.Name.GetHashCode() ^
                       catalogObject.Type.GetHashCode();

            // Null and empty Content are both skipped, so they hash alike.
            if (!string.IsNullOrEmpty(catalogObject.Content))
            {
                result = result ^ catalogObject.Content.GetHashCode();
            }

            // ParentId and Root count only when they have a value; a missing one leaves the result
            // unchanged.
            if (catalogObject.ParentId.HasValue)
            {
                result = result ^ catalogObject.ParentId.GetHashCode();
            }

            if (catalogObject.Root.HasValue)
            {
                result = result ^ catalogObject.Root.GetHashCode();
            }


            return result;
        }

        #endregion
    }
}
