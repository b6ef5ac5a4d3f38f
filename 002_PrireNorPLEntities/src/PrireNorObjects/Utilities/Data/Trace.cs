namespace PrireNor.PL.Entities.PrireNorObjects.Utilities.Data
{
    /// <summary>
    /// Trace persistence class
    /// </summary>
    [PL.PersistenceEngine.Attributes.Table("BATrace", PL.PersistenceEngine.Attributes.TableContentType.Metadata)]
    public abstract class Trace
    {
        /// <summary>
        /// Gets or sets Entity identifier
        /// </summary>
        /// <value>
        /// Automatic numeric consecutive
        /// </value>
        [PL.PersistenceEngine.Attributes.TypeColumn("Id")]
        [PL.PersistenceEngine.Attributes.Column("idBATrace", CanBeNull = false)]
        public abstract int idBATrace {get; set;}

        /// <summary>
        /// Gets or sets the content of the trace file
        /// </summary>
        /// <value>
        /// Binary
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("BaTraceFile")]
        public abstract byte[] BaTraceFile {get; set;}
    }
}
