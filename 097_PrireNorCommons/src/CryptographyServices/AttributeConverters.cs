using System;
using System.IO;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Describes the available serialized types for a attribute
    /// </summary>
    internal enum ESerializedAttributeType
    {
        /// <summary>
        /// Codes are grouped by range: 1-4 for text, date and boolean, 10-13 for integers, 20-21
        /// for floating point, 30 for currency and 100 for byte arrays.
        /// </summary>
        None = 0,
        String = 1,
        UnicodeString = 2,
        DateTime = 3,
        Boolean = 4,
        /// <summary>
        /// The gaps leave room inside each group, so new integer types fit after 13 without
        /// renumbering.
        /// </summary>
        Byte = 10,
        Int16 = 11,
        Int32 = 12,
        Int64 = 13,
        Float = 20,
        Double = 21,
        Currency = 30,
        ByteArray = 100
    }

    /// <summary>
    /// Describes the interface to implements a attribute converter factory.
    /// </summary>
    internal interface IAttributeConverterFactory
    {
        /// <summary>
        /// Encrypts a data
        /// </summary>
        /// <param name="value">Value to encrypt</param>
        /// <remarks>Encrypted data</remarks>
        byte[] SerializeValue(object value);

        /// <summary>
        /// Decrypts a data
        /// </summary>
        /// <param name="array">Encrypted data</param>
        /// <returns>Encrypted data</returns>
        object DeserializeValue(ArraySegment<byte> array);

        /// <summary>
        /// Obtains the size to use when encrypting a data
        /// </summary>
        /// <returns>Estimated size</returns>
        int GetSerializedDataSize(int maxSize);
    }

    /// <summary>
    /// Describes a interface to implement an encrypt converter.
    /// </summary>
    internal interface IAttributeConverter
    {
        /// <summary>
        /// Serializes the data into bytes
        /// </summary>
        /// <param name="value">Value to encrypt</param>
        /// <returns>Encrypted data</returns>
        byte[] SerializeData(object value);

        /// <summary>
        /// Deserializes the object into a 
        /// </summary>
        /// <param name="stream">Stream to deserialize</param>
        /// <returns>Descrypted data</returns>
        object DeserializeData(ArraySegment<byte> serializedData);

        /// <summary>
        /// Provides the converter type
        /// </summary>
        ESerializedAttributeType Type { get; }
    }
}
