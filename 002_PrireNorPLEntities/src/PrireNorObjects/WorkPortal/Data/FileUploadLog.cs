using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.WorkPortal.Data
{
	/// <summary>
	/// This is the implementation of the entity FileUploadLog (BAFileUplog, ).
	/// </summary>
    
    [Table("BAFileUplog", TableContentType.Data)]
    public abstract class FileUploadLog
    {
        #region Calculated properties

        /// <summary>
        /// Gets or sets the IDBAFILEUPLOG of this entity.
        /// </summary>
        [Column("IDBAFILEUPLOG", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int IDBAFILEUPLOG { get; set; }

        /// <summary>
        /// Gets or sets the IDFILEUPLOAD of this entity.
        /// </summary>
        [Column("IDFILEUPLOAD", CanBeNull = false)]
        public abstract int IDFILEUPLOAD { get; set; }

        /// <summary>
        /// Gets or sets the FULLOG of this entity.
        /// </summary>
        [Column("FULLOG", CanBeNull = false)]
        public abstract byte[] FULLOG { get; set; }

        /// <summary>
        /// Gets or sets the FULDISABLED of this entity.
        /// </summary>
        [Column("FULDISABLED")]
        public abstract bool? FULDISABLED { get; set; }

        /// <summary>
        /// Gets or sets the FULIDSCOPE of this entity.
        /// </summary>
        [Column("FULIDSCOPE", CanBeNull = false)]
        public abstract int FULIDSCOPE { get; set; }
		#endregion Calculated properties
	}
}
