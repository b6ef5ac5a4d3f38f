/*
 * Serializes a boolean as a 32-bit integer whose lowest bit holds the value and whose other bits
 * come from SecureRandomCRYPT, reusing the Int32 converter to produce the bytes.
 */
using System;

namespace PrireNor.Commons.CryptographyServices
{
    class BooleanAttributeConverter : Int32AttributeConverter, IAttributeConverter
    {
        public BooleanAttributeConverter()
        {
        }

        public byte[] SerializeData(bool value)
        {
            // The mask clears the sign bit and bit 0 before the flag is ORed in. Example:
            // 0x12345679 & 0x7FFFFFFE = 0x12345678, and true then gives 0x12345679.
            int iValue = ((SecureRandomCRYPT.GetRandomPositiveInteger()) & 0x7FFFFFFE) | Convert.ToInt32(value);
            return base.SerializeData(iValue);
        }

        public new bool DeserializeData(ArraySegment<byte> serializedData)
        {
            // Only bit 0 is read, so the random upper bits are ignored.
            return Convert.ToBoolean(base.DeserializeData(serializedData) & 0x00000001);
        }

        byte[] IAttributeConverter.SerializeData(object value)
        {
            return SerializeData((bool)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get { return ESerializedAttributeType.Boolean; }
        }
    }
}
