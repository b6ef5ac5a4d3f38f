/*
 * Declares string serializers; a string or CECMMetadataValue list argument binds to its own
 * overload at compile time, and anything else binds to the object one.
 */
using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Serializer
{
    internal interface IJsonMetadataHandlerSerializer
    {
        string SerializeObject(object objectToSerialize);

        string SerializeObject(List<CECMMetadataValue> ecmMetadata);

        string SerializeObject(string actionResponse);
    }
}
