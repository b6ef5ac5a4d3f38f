/*
 * Converts strings to and from little-endian UTF-16 under the UnicodeString type id;
 * AttributeConverterFactory uses it for every string it serializes.
 */
using System;
using System.Text;

namespace PrireNor.Commons.CryptographyServices.Converters
{
    /// <summary>
    /// AttributeConverterService for Strings
    /// </summary>
    internal class UnicodeStringAttributeConverter : IAttributeConverter
    {
        /// <summary>
        /// Converts 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public byte[] SerializeData(string value)
        {
            // Each UTF-16 code unit takes two bytes, so "abc" becomes 6 bytes and a character
            // outside the basic plane takes 4.
            return Encoding.Unicode.GetBytes(value);
        }

        /// <summary>
        /// Converts the data.
        /// </summary>
        /// <param name="serializedData">The data.</param>
        /// <returns></returns>
        public string DeserializeData(ArraySegment<byte> serializedData)
        {
            // Reads only the segment's window, which starts after the type header at Offset.
            return Encoding.Unicode.GetString(serializedData.Array, serializedData.Offset, serializedData.Count);
        }

        byte[] IAttributeConverter.SerializeData(object value)
        {
            // A non-string value throws InvalidCastException, and null throws
            // ArgumentNullException from GetBytes.
            return this.SerializeData((string)value);
        }

        object IAttributeConverter.DeserializeData(ArraySegment<byte> serializedData)
        {
            return this.DeserializeData(serializedData);
        }

        ESerializedAttributeType IAttributeConverter.Type
        {
            get
            {
                return ESerializedAttributeType.UnicodeString;
            }
        }
    }
}
