/*
 * Catalog response returning catalog objects under "objects". The list constructor stores the
 * caller's list, and the empty constructor leaves it null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class ExternalObjectReferencesResponse : CatalogResponse
    {
        public ExternalObjectReferencesResponse(){}

        public ExternalObjectReferencesResponse(List<CatalogObject> objects)
        {
            this.Objects = objects;
        }

        [DataMember(Name = "objects")]
        public List<CatalogObject> Objects { get; set; }
    }
}
