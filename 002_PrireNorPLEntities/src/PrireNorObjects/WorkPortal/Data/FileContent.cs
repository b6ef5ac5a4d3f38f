using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity FileContent (BAFileCont, ).
	/// </summary>
    [Table("BAFileCont", TableContentType.Data)]
    public abstract class FileContent
    {
        #region Calculated properties

        /// <summary>
		/// Gets or sets the idFileCont of this entity.
		/// </summary>
		[Column("idFileCont", CanBeNull=false)]
		[TypeColumn("Id")]
        public abstract int idFileCont
		{
			// Key column, never null and tagged as the Id type. Each row is a composition part
			// owned by one FileUpload through idFileUpload.
			get;
			set;
		}

        /// <summary>
        /// Gets or sets the idFileUpload of this entity.
        /// </summary>
        [Column("idFileUpload", CanBeNull = false)]
        [CompositionMultipleRelationOwner(true)]
        public abstract FileUpload idFileUpload { get; set; }

		/// <summary>
		/// Gets or sets the fcContent of this entity.
		/// </summary>
		[Column("fcContent")]
        public abstract byte[] fcContent
		{
			// The column allows null, so code that reads the stored bytes must handle a missing
			// array.
			get;
			set;
		}

		#endregion Calculated properties
	}
}
