using System;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Log
{
    /// <summary>
    /// Represents a PrireNor object that stores additional modification log for facts
    /// </summary>
    [Table("FactLog", TableContentType.Log)]
    public abstract class FactLog
    {
        /// <summary>
        /// Gets or sets the factlog identifier.
        /// </summary>
        /// <value>The attribute identifier.</value>
        [Column("idFactLog", CanBeNull = false)]
        [TypeColumn("Id")]
        public abstract int idFactLog { get; set; }

        /// <summary>
        /// Gets or sets the id fact.
        /// </summary>
        /// <value>The attribute identifier.</value>
        [Column("idFact", CanBeNull = false)]
        public abstract int idFact { get; set; }

        /// <summary>
        /// Gets or sets the fact log left entity key.
        /// </summary>
        /// <value>The left entity id.</value>
        [Column("idLeftEntityKey", CanBeNull = false)]
        public abstract int idLeftEntityKey { get; set; }

        /// <summary>
        /// Gets or sets the id of the fact surrogate key.
        /// </summary>
        /// <value>The id surrogate key.</value>
        [Column("idSurrogateKey", CanBeNull = false)]
        public abstract int idSurrogateKey { get; set; }
        
        /// <summary>
        /// Gets or sets attribute user.
        /// </summary>
        /// <value>The user.</value>
        [Column("idUser", CanBeNull = false)]
        public abstract int idUser { get; set; }
        
        /// <summary>
        /// Gets or sets the operation type identifier.
        /// </summary>
        /// <value>The operation type identifier.</value>
        [Column("idFactLogOpType", CanBeNull = false)]
        public abstract int idFactLogOpType { get; set; }
        
        /// <summary>
        /// Gets or sets the fact entry date value.
        /// </summary>
        /// <value>The entry date.</value>
        [Column("flEntryDate")]
        public abstract DateTime flEntryDate { get; set; }
    }
}
