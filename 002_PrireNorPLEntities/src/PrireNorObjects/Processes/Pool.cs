using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes
{
    /// <summary>
    /// Business entity representing a BAPool table.
    /// </summary>
    [Table("BAPool", TableContentType.Metadata)]
    public abstract class Pool
    {
        #region Properties
        // ReSharper disable InconsistentNaming

        /// <summary>
        /// Gets or sets the element identifier.
        /// </summary>
        /// <value>The element identifier.</value>
        [Column("idPool", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idPool { get; set; }

        /// <summary>
        /// Gets or sets the element name.
        /// </summary>
        /// <value>The element Name.</value>
        [Column("poolName", CanBeNull = false)]
        [TypeColumn("Name")]
        public abstract string poolName { get; set; }

        /// <summary>
        /// Gets or sets the element display name.
        /// </summary>
        /// <value>The display name.</value>
        [Column("poolDisplayName", CanBeNull = false)]
        public abstract string poolDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the element description.
        /// </summary>
        /// <value>The element description.</value>
        [Column("poolDescription")]
        public abstract string poolDescription { get; set; }

        /// <summary>
        /// Gets or sets the element guid.
        /// </summary>
        /// <value>The element guid.</value>
        [Column("guidPool", CanBeNull = false)]
        [TypeColumn("Guid")]
        public abstract System.Guid guidPool { get; set; }

        /// <summary>
        /// Gets or sets the element display.
        /// </summary>
        /// <value>The element display.</value>
        [Column("dplyPool", CanBeNull = false)]
        public abstract int dplyPool { get; set; }

        #endregion
    }
}
