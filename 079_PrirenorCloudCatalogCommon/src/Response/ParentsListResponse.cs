/*
 * Catalog response holding catalog objects under the JSON key "ParentsList". The list is set by
 * the constructor, or left null by the empty one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class ParentsListResponse : CatalogResponse
    {
        public ParentsListResponse()
        {
        }

        public ParentsListResponse(List<CatalogObject> parentsList)
        {
            this.ParentsList = parentsList;
        }

        [DataMember(Name = "ParentsList")]
        public List<CatalogObject> ParentsList { get; set; }
    }
}
