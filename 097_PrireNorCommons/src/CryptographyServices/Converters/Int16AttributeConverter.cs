/*
 * Writes an Int16 with the Int32 converter's encoding, widening on write and narrowing on read.
 */
using System;

namespace PrireNor.Commons.CryptographyServices.Converters
{
    /// <summary>
    /// Attribute Converter Service of Int16
    /// </summary>
    internal class Int16AttributeConverter : Int32AttributeConverter, IAttributeConverter
    {
        byte[] IAttributeConverter.SerializeData(object value)
        {
            return this.SerializeData(Convert.ToInt32(value));
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            // Convert.ToInt16 throws OverflowException if the stored Int32 is outside -32768 to
            // 32767.
            return Convert.ToInt16(this.DeserializeData(serializedData));
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get
            {
                return ESerializedAttributeType.Int16;
            }
        }
    }
}
