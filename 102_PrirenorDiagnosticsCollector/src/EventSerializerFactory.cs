/*
 * Picks an EventSerializer by name. When no name is passed, it reads the name from
 * DiagnosticsSettings.SerializerType.
 */
using System;

namespace Prirenor.Diagnostics.Collector
{
    internal class EventSerializerFactory
    {
        internal static EventSerializer CreateSerializer()
        {
            return CreateSerializer(DiagnosticsSettings.SerializerType);
        }

        internal static EventSerializer CreateSerializer(string serializerTypeName)
        {
            if (serializerTypeName == null)
                return new JsonEventSerializer();
            // Matching ignores case because of ToUpper, so "json" and "Json" both give JSON. Null
            // also gives JSON, but an empty string or any other name throws.
            switch (serializerTypeName.ToUpper())
            {
                case "JSON":
                    return new JsonEventSerializer();
                case "BINARY":
                    return new BinaryEventSerializer();
                default:
                    throw new Exception("Invalid serializer name");
            }
        }

    }
}
