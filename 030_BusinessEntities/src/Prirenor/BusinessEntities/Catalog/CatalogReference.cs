/*
 * Maps a row of BACATALOGREFERENCE for LINQ to SQL: a directed link from a referer catalog object
 * to a referenced one, keyed by its own pointer Guid. The constructors chain down to the
 * three-Guid form and make a new pointer when none is given. The two associations resolve each
 * end's Guid to its CatalogEntry.
 */
using System;
using System.Data.Linq.Mapping;

namespace Prirenor.BusinessEntities.Catalog
{
    [Table (Name="BACATALOGREFERENCE")]
    public class CatalogReference
    {

        public CatalogReference()
        {
        }

        public CatalogReference(Guid pointer, Guid referer, Guid referenced)
        {
            referencepointer = pointer;
            refererobject = referer;
            referencedobject = referenced;
        }

        /// <summary>
        /// Chains with Guid.NewGuid(), so each call gets a new primary key, even for a referer and
        /// referenced pair that already has one.
        /// </summary>
        public CatalogReference(Guid referer, Guid referenced):this(Guid.NewGuid(),referer,referenced)
        {
        }

        /// <summary>
        /// Copies only each entry's GuidObject, so neither entry may be null; the Referer and
        /// Referenced fields stay unset.
        /// </summary>
        public CatalogReference(CatalogEntry referer, CatalogEntry referenced) : this(referer.GuidObject, referenced.GuidObject)
        {
        }

        /// <summary>
        /// Keeps the same pointer Guid, so the clone shares the original's primary key; the loaded
        /// Referer and Referenced entries are not copied.
        /// </summary>
        public CatalogReference Clone()
        {
            return new CatalogReference(referencepointer, refererobject, referencedobject);
        }

        /// <summary>
        /// Gives "Referer:" and the referer Guid, then " , Referenced:" and the referenced Guid;
        /// the pointer Guid is left out.
        /// </summary>
        public override string ToString()
        {
            return "Referer:" + refererobject.ToString() + " , Referenced:" + referencedobject.ToString() ;
        }
        
        [Column(Name="guidPointer", IsPrimaryKey=true)]
        public Guid ReferencePointerGuid
        {
            get
            {
                return referencepointer;
            }
            set
            {
                referencepointer = value;
            }
        }
        [Column(Name="guidObjectRef")]
        public Guid RefererObjectGuid
        {
            get
            {
                return refererobject;
            }
            set
            {
                refererobject = value;
            }
        }
        [Column(Name="guidObjectTarget")]
        public Guid ReferencedObjectGuid
        {
            get
            {
                return referencedobject;
            }
            set
            {
                referencedobject = value;
            }
        }

        private CatalogEntry _referer;
        private CatalogEntry _referenced;

        /// <summary>
        /// Each instance starts with three random Guids, which the three-Guid constructor or the
        /// LINQ to SQL mapper then overwrites.
        /// </summary>
        private Guid referencepointer = Guid.NewGuid();
        private Guid refererobject = Guid.NewGuid();
        private Guid referencedobject = Guid.NewGuid();

        /// <summary>
        /// Association keys name the member RefererObjectGuid, joined to the catalog entry's GuidObject
        /// member.
        /// </summary>
        [Association(ThisKey="RefererObjectGuid", OtherKey="GuidObject")]
        public CatalogEntry Referer{get{return _referer;}set{_referer = value;}}
        [Association(ThisKey="ReferencedObjectGuid", OtherKey="GuidObject")]
        public CatalogEntry Referenced { get { return _referenced; } set { _referenced = value; } }

    }
}
