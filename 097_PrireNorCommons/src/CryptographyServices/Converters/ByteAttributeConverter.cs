/*
 * Stores a byte inside a four-byte Int32 encoding whose upper bits are random, so the same byte
 * seldom serializes to the same bytes twice.
 */
using System;

namespace PrireNor.Commons.CryptographyServices.Converters
{
    /// <summary>
    /// Attribute Converter Service for Byte
    /// </summary>
    internal class ByteAttributeConverter : Int32AttributeConverter, IAttributeConverter
    {
        byte[] IAttributeConverter.SerializeData(object value)
        {
            // The mask clears the low byte and the sign bit; e.g. random 0x12345678 masked gives
            // 0x12345600, and ORed with 0x41 gives 0x12345641.
            var intValue = (SecureRandomCRYPT.GetRandomPositiveInteger() & (int) 0x7FFFFF00) | Convert.ToInt32(value);
            return this.SerializeData(intValue);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            // Masking with 0xFF drops the random bits: 0x12345641 gives back 0x41.
            return Convert.ToByte(this.DeserializeData(serializedData) & 0xFF);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get
            {
                return ESerializedAttributeType.Byte;
            }
        }
    }
}
