/*
 * Stores a long as the eight bytes BitConverter gives in the machine's byte order, and reads eight
 * bytes back from the segment's offset.
 */
using System;
using System.Text;

namespace PrireNor.Commons.CryptographyServices
{
    class Int64AttributeConverter : IAttributeConverter
    {
        public Int64AttributeConverter()
        {
        }

        public byte[] SerializeData(long value)
        {
            return BitConverter.GetBytes(value);
        }

        public long DeserializeData(ArraySegment<byte> serializedData)
        {
            return BitConverter.ToInt64(serializedData.Array, serializedData.Offset);
        }


        byte[] IAttributeConverter.SerializeData(object value)
        {
            // The cast unboxes, so only a boxed long is accepted. A boxed int throws
            // InvalidCastException, unlike the Convert-based Int32 path.
            return SerializeData((long)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Int64; }
        }
    }
}
