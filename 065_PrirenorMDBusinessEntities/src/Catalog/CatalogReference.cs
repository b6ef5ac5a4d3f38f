namespace Prirenor.MD.BusinessEntities.Catalog
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// This point is to use the Reference 
    /// </summary>
    [Serializable]
    public class CatalogReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogReference"/> class.
        /// </summary>
        internal CatalogReference()
        {
            // BaRef is always created here, so the property readers in the entity classes can
            // write BaRef.Ref without a null check.
            this.BaRef = new BaRef();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogReference"/> class.
        /// </summary>
        /// <param name="refId">The reference id.</param>
        internal CatalogReference(Guid refId)
        {
            // This constructor builds the reference already pointing at refId, in place of the
            // parameterless constructor followed by setting Ref.
            BaRef baRef = new BaRef();
            baRef.Ref = refId;
            this.BaRef = baRef;
        }

        /// <summary>
        /// Gets or sets the ba ref of the reference link
        /// </summary>
        [JsonProperty("baref")]
        internal BaRef BaRef { get; set; }
    }

    /// <summary>
    ///  Contains the Reference guid
    /// </summary>
    [Serializable]
    public class BaRef
    {
        /// <summary>
        /// Gets or sets the reference id
        /// </summary>
        [JsonProperty("ref")]
        internal Guid Ref { get; set; }
    }
}
