namespace PrireNor.PL.Entities.PrireNorObjects.Utilities
{
    /// <summary>
    /// GlobalSettings persistence class
    /// </summary>
    [PL.PersistenceEngine.Attributes.Table("GlobalSettings", PL.PersistenceEngine.Attributes.TableContentType.Data)]
    public abstract class GlobalSettings
    {
        /// <summary>
        /// Gets or sets Entity identifier
        /// </summary>
        /// <value>
        /// Automatic numeric consecutive
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("idGlobalSettings", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Id")]
        public abstract int idGlobalSettings {get; set;}

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>
        /// String
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("gsName", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Name")]
        public abstract string gsName {get; set;}

        /// <summary>
        /// Gets or sets Value
        /// </summary>
        /// <value>
        /// String
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("gsValue", CanBeNull = false)]
        public abstract string gsValue {get; set;}
                
        /// <summary>
        /// Gets or sets GUID
        /// </summary>
        /// <value>
        /// GUID
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("guidGlobalSettings", CanBeNull = false)]
        [PL.PersistenceEngine.Attributes.TypeColumn("Guid")]
        public abstract System.Guid guidGlobalSettings {get; set;}

        /// <summary>
        /// Gets or sets Display name
        /// </summary>
        /// <value>
        /// Integer
        /// </value>
        [PL.PersistenceEngine.Attributes.Column("dplyGlobalSettings", CanBeNull = false)]
        public abstract int dplyGlobalSettings {get; set;}        
    }
}
