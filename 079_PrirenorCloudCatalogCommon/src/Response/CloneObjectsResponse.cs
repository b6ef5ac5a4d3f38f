/*
 * Catalog response for cloning, carrying a Guid-to-Guid mapping, a list of catalog objects and a
 * JSON text field, each under its own key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class CloneObjectsResponse : CatalogResponse
    {
        [DataMember(Name = "clonedGuidMapping")]
        public Dictionary<Guid, Guid> ClonedGuidMapping { get; set; }

        [DataMember(Name = "objects")]
        public List<CatalogObject> Objects { get; set; }

        [DataMember(Name = "jsonObjects")]
        public String JsonObjects { get; set; }
    }
}
