/*
 * Catalog response listing deployment objects under "objects". Unlike its siblings, it holds
 * DeploymentObject entries rather than CatalogObject ones.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class MetadataStateResponse: CatalogResponse
    {
        public MetadataStateResponse() { }

        public MetadataStateResponse(List<DeploymentObject> objects)
        {
            this.Objects = objects;
        }

        [DataMember(Name = "objects")]
        public List<DeploymentObject> Objects { get; set; }
    }
}
