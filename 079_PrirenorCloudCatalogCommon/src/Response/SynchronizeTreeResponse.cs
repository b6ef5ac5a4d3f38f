/*
 * Catalog response for tree synchronization: a changeset id, the objects, and two integer
 * counters, all written after the base fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class SynchronizeTreeResponse : CatalogResponse
    {
        public SynchronizeTreeResponse() { }

        public SynchronizeTreeResponse(List<CatalogObject> objects)
        {
            this.Objects = objects;
        }

        /// <summary>
        /// As with the two counters below, EmitDefaultValue false drops a value of 0 from the JSON,
        /// so readers must treat a missing key as 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Name = "changeSetId", Order = 3)]
        public int ChangesetId { get; set; }
        
        [DataMember(Name = "objects", Order = 4)]
        public List<CatalogObject> Objects { get; set; }
        
        [DataMember(EmitDefaultValue = false, Name = "numOfChangesetsToSplitSync", Order = 5)]
        public int NumOfChangesetsToSplitSync { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "currentServerChangeSetId", Order = 5)]
        public int CurrentServerChangeSetId { get; set; }
    }
}
