/*
 * Catalog response holding a list of catalog objects under "ChildrenTree". The list constructor
 * keeps the caller's list itself.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class ChildrenTreeResponse : CatalogResponse
    {
        public ChildrenTreeResponse()
        {
        }

        public ChildrenTreeResponse(List<CatalogObject> childrenTree)
        {
            this.ChildrenTree = childrenTree;
        }

        [DataMember(Name = "ChildrenTree")]
        public List<CatalogObject> ChildrenTree { get; set; }
    }
}
