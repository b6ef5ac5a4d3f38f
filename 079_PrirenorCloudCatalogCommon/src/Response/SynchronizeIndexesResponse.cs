/*
 * Catalog response carrying only a changeset id, which the JSON omits when it is 0.
 */
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class SynchronizeIndexesResponse : CatalogResponse
    {
        [DataMember(EmitDefaultValue = false, Name = "changeSetId", Order = 3)]
        public int ChangesetId { get; set; }
    }
}
