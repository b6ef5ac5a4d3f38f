/*
 * Passes raw bytes through: serializing returns the given array, and deserializing returns
 * CloneSegment of the segment.
 */
using System;

namespace PrireNor.Commons.CryptographyServices
{
    class ByteArrayAttributeConverter : IAttributeConverter
    {
        byte[] IAttributeConverter.SerializeData(object value)
        {
            // Hands back the caller's own array, not a copy.
            return (byte[])value;
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return serializedData.CloneSegment();
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.ByteArray; }
        }
    }
}
