/*
 * Maps a BACATALOGREFERENCE row that records one catalog object referring to another. The row is
 * keyed by its own pointer GUID, so the referer and referenced pair is not part of the key.
 * Referer and Referenced resolve the two GUIDs to CatalogEntry objects.
 */
using System;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Catalog
{
	[Table(Name="BACATALOGREFERENCE")]
	public class CatalogReference
	{
		/// <summary>
		/// All three GUIDs start as fresh random values, so a caller must set the referer and
		/// referenced GUIDs for the row to mean anything.
		/// </summary>
		public CatalogReference() {}

		private Guid referencepointer = Guid.NewGuid();

		[Column(Name="guidPointer", IsPrimaryKey=true)]
		public Guid ReferencePointerGuid
		{
			get { return referencepointer; }
			set { referencepointer = value; }
		}

		private Guid refererobject = Guid.NewGuid();

		[Column(Name="guidObjectRef")]
		public Guid RefererObjectGuid
		{
			get { return refererobject; }
			set { refererobject = value; }
		}

		private Guid referencedobject = Guid.NewGuid();

		[Column(Name="guidObjectTarget")]
		public Guid ReferencedObjectGuid
		{
			get { return referencedobject; }
			set { referencedobject = value; }
		}

		public CatalogReference(Guid pointer, Guid referer, Guid referenced)
		{
			this.referencepointer = pointer;
			this.refererobject = referer;
			this.referencedobject = referenced;
		}

		/// <summary>
		/// Generates a new pointer, so two references built from the same pair get different keys.
		/// </summary>
		public CatalogReference(Guid referer, Guid referenced) : this(Guid.NewGuid(), referer, referenced) {}

		/// <summary>
		/// Copies each entry's GuidObject at construction, so later changes to those keys are not
		/// reflected.
		/// </summary>
		public CatalogReference(CatalogEntry referer, CatalogEntry referenced) : this(referer.GuidObject, referenced.GuidObject) {}

		/// <summary>
		/// Keeps the same pointer key, but leaves Referer and Referenced unset.
		/// </summary>
		public CatalogReference Clone()
		{
			return new CatalogReference(referencepointer, refererobject, referencedobject);
		}

		/// <summary>
		/// Omits the pointer, so references between the same pair print identically.
		/// </summary>
		public override string ToString()
		{
			return "Referer:" + refererobject.ToString() + " , Referenced:" + referencedobject.ToString();
		}

        private CatalogEntry _referer;

        /// <summary>
        /// ThisKey and OtherKey name entity members rather than database columns.
        /// </summary>
        [Association(ThisKey = "RefererObjectGuid", OtherKey = "GuidObject")]
        public CatalogEntry Referer
        {
            get { return _referer; }
            set { _referer = value; }
        }

        private CatalogEntry _referenced;

        [Association(ThisKey = "ReferencedObjectGuid", OtherKey = "GuidObject")]
        public CatalogEntry Referenced
        {
            get { return _referenced; }
            set { _referenced = value; }
        }
    }
}
