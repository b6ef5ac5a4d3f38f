namespace Prirenor.MD.BusinessEntities.ActionEvents
{
    using System;
    using Prirenor.MD.BusinessEntities.Catalog;
    using Newtonsoft.Json;


    /// <summary>
    /// The event policy class
    /// </summary>
    [Serializable]
    public class EventPolicy
    {
        /// <summary>
        /// Property Internal Name of the Policy
        /// </summary> 
        [JsonProperty("policyRef")]
        private CatalogReference policyReference;

        /// <summary>
        /// Property Internal Name of the Policy
        /// </summary> 
        [JsonProperty("policyVersionRef")]
        private CatalogReference policyVersionReference;

        /// <summary>
        /// Gets or sets Property Event Policy guid with the Stable version identification
        /// </summary>
        [JsonIgnore]
        public Guid Policy
        {
            // Reading the Guid creates an empty reference when none exists, so the getter never
            // returns null and yields Guid.Empty until a value is set.
            get
            {
                if (policyReference == null)
                {
                    this.policyReference = new CatalogReference();
                }
                
                // The Guid is kept inside the reference so that it serializes under "policyRef" as
                // a nested "baref"/"ref" object, not as a flat Guid.
                return this.policyReference.BaRef.Ref;
            }

            // The setter creates the reference on first use, so a policy read from JSON without
            // "policyRef" can still be assigned.
            set
            {
                if (policyReference == null)
                {
                    this.policyReference = new CatalogReference();
                }

                this.policyReference.BaRef.Ref = value;
            }
        }

        /// <summary>
        /// Gets or sets Property Event Policy guid with the specific version identification
        /// </summary>
        [JsonIgnore]
        public Guid PolicyVersion
        {
            // This works the same way as Policy, but for the version-specific reference serialized
            // as "policyVersionRef".
            get
            {
                if (policyVersionReference == null)
                {
                    this.policyVersionReference = new CatalogReference();
                }
                
                return this.policyVersionReference.BaRef.Ref;
            }

            set
            {
                if (policyVersionReference == null)
                {
                    this.policyVersionReference = new CatalogReference();
                }

                // Only the inner Guid is replaced, so any other state on an existing reference
                // object is kept.
                this.policyVersionReference.BaRef.Ref = value;
            }
        }
    }
}
