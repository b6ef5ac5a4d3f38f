/*
 * Widens a float to double so it is stored in eight bytes, and narrows it back on reading.
 * Widening is exact, so the float round-trips unchanged.
 */
using System;

namespace PrireNor.Commons.CryptographyServices
{
    class FloatAttributeConverter : DoubleAttributeConverter, IAttributeConverter
    {
        byte[] IAttributeConverter.SerializeData(object value)
        {
            return SerializeData(Convert.ToDouble(value));
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return (float)DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Float; }
        }
    }
}
