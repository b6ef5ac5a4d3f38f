/*
 * Request body listing object ids to synchronize, serialized under the JSON key "catalogObjects".
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Request
{
    [DataContract]
    public class GuidsToSynchronize
    {
        [DataMember(Name = "catalogObjects")] public List<Guid> Guids { get; set; }
    }
}
