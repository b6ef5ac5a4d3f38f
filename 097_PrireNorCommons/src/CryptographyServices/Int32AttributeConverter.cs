/*
 * Stores an int as the four bytes BitConverter gives in the machine's byte order, and reads four
 * bytes back from the segment's offset. BooleanAttributeConverter builds on this layout.
 */
using System;
using System.Text;

namespace PrireNor.Commons.CryptographyServices
{
    class Int32AttributeConverter : IAttributeConverter
    {
        public Int32AttributeConverter()
        {
        }

        public byte[] SerializeData(int value)
        {
            return BitConverter.GetBytes(Convert.ToInt32(value));
        }

        public int DeserializeData(ArraySegment<byte> serializedData)
        {
            return BitConverter.ToInt32(serializedData.Array, serializedData.Offset);
        }


        byte[] IAttributeConverter.SerializeData(object value)
        {
            // Convert.ToInt32 accepts other numeric types and numeric strings; values outside the
            // int range throw OverflowException.
            return SerializeData(Convert.ToInt32(value));
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Int32; }
        }
    }
}
