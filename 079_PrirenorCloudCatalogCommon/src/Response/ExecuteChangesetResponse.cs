/*
 * Catalog response for running a changeset, returning a changeset id and a list of objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class ExecuteChangesetResponse : CatalogResponse
    {
        /// <summary>
        /// With EmitDefaultValue false, an id of 0 is left out of the JSON.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "changeSetId", Order = 3)]
        public int ChangesetId { get; set; }
        
        [DataMember(Name = "objects")]
        public List<CatalogObject> Objects { get; set; }
    }
}
