/*
 * Stores a double as the eight bytes BitConverter gives for it, in the machine's byte order, and
 * reads eight bytes back from the segment's offset. FloatAttributeConverter reuses this layout.
 */
using System;
using System.Text;

namespace PrireNor.Commons.CryptographyServices
{
    class DoubleAttributeConverter : IAttributeConverter
    {
        public DoubleAttributeConverter()
        {
        }

        public byte[] SerializeData(double value)
        {
            return BitConverter.GetBytes(value);
        }

        public double DeserializeData(ArraySegment<byte> serializedData)
        {
            return BitConverter.ToDouble(serializedData.Array, serializedData.Offset);
        }


        byte[] IAttributeConverter.SerializeData(object value)
        {
            return SerializeData((double)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Double; }
        }
    }
}
