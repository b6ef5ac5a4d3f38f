namespace Prirenor.Cloud.Catalog.Common {
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// DeploymentObject
    /// </summary>
    [DataContract]
    public class DeploymentObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeploymentObject"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="metadataState">State of the metadata.</param>
        /// <param name="devChangeSetId">The dev change set id.</param>
        /// <param name="prodChangeSetId">The prod change set id.</param>
        public DeploymentObject(Guid id, int metadataState, int devChangeSetId, int prodChangeSetId) {
            // These carriers are serialized under the lower-case names set in the DataMember
            // attributes. Renaming a property is fine, but changing a Name breaks the wire format.
            this.Id = id;
            // MetadataState is a raw bit mask kept as an int. DeploymentServices reads its bits,
            // so values are not limited to one flag.
            this.MetadataState = metadataState;
            this.DevChangeSetId = devChangeSetId;
            this.ProdChangeSetId = prodChangeSetId;
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [DataMember(Name = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the state of the metadata.
        /// </summary>
        /// <value>
        /// The state of the metadata.
        /// </value>
        [DataMember(Name = "metadataState")]
        public int MetadataState { get; set; }

        /// <summary>
        /// Gets or sets the dev change set id.
        /// </summary>
        /// <value>
        /// The dev change set id.
        /// </value>
        [DataMember(Name = "devChangeSetId")]
        public int DevChangeSetId { get; set; }

        /// <summary>
        /// Gets or sets the prod change set id.
        /// </summary>
        /// <value>
        /// The prod change set id.
        /// </value>
        [DataMember(Name = "prodChangeSetId")]
        public int ProdChangeSetId { get; set; }
    }

}
