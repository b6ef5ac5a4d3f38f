/*
 * Request body carrying full catalog objects to synchronize, under the JSON key "objectsToSync".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Request
{
    [DataContract]
    public class ObjectsToSynchronize
    {
        [DataMember(Name = "objectsToSync")] 
        public List<CatalogObject> Objects { get; set; }
    }
}
