/*
 * Turns a single value into a typed byte buffer and back, and wraps that buffer in symmetric
 * encryption marked by a byte header. AttributeConverterFactory picks a converter from the value's
 * runtime type, writes the converter's type id as a four-byte header and appends the converter's
 * bytes; reading reverses this by taking the header first. AttributeCryptographyService serializes
 * through that factory, derives a key by hashing the configured secret, encrypts, and prepends the
 * "CRBI:" bytes plus one byte each for the symmetric and hash algorithm ids. Decryption reads
 * those two bytes back, so it picks algorithms from the data rather than from the current
 * configuration, while the key always comes from the lazily loaded configuration.
 */
using System;
using System.Text;
using PrireNor.Commons.CryptographyServices.Converters;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.CryptographyServices
{
    /// <summary>
    /// Builds buffers of the form [type header][data]. Every lookup creates a new converter
    /// instance, and an Int32 converter writes and reads the type header in both directions.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal sealed class AttributeConverterFactory : IAttributeConverterFactory
    {
        /// <summary>
        /// Serializes the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The array with the Value Type and serialized Data.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public byte[] SerializeValue(object value)
        {
            // null and DBNull both count as no value; the exception carries no parameter name.
            if (value == null || value == DBNull.Value)
            {
                throw new ArgumentNullException();
            }

            // The runtime type, not a declared type, picks the converter: a string uses the UTF-16
            // converter, any array type uses the byte array converter, and decimal uses the
            // currency converter.
            var dataType = value.GetType();
            var converter = GetAttributeConverter(dataType);
            if (converter == null)
            {
                // Unsigned integers, sbyte, char and any type without a case end here, e.g. a uint
                // or a Guid.
                throw new InvalidDataTypeException();
            }

            // Output is the converter's type id, written through the Int32 converter, then the
            // converter's data bytes; DeserializeValue relies on this order and on the id taking
            // four bytes.
            return SetValueType(converter.Type).Append(converter.SerializeData(value)); 
        }

        /// <summary>
        /// Deserializes the value.
        /// <remarks>The array contains the value type and the data</remarks>
        /// </summary>
        /// <param name="array">The array with the data</param>
        /// <returns>The data deserialized, object corresponding to the stored type</returns>
        /// <exception cref="InvalidDataTypeException"></exception>
        public object DeserializeValue(ArraySegment<byte> array)
        {
            // Reads the type id and advances the segment past it, so the converter below sees only
            // its data bytes.
            ESerializedAttributeType valueType = GetValueType(ref array);
            
            // The stored id, not a .NET type, picks the converter here, which is how data stored
            // under the UTF-8 String id can still be read although SerializeValue never writes
            // that id.
            var converter = GetAttributeConverter(valueType); 
            if (converter == null)
            {
                // Reached for ids that have no case in the id switch, such as a corrupted header.
                throw new InvalidDataTypeException();
            }

            return converter.DeserializeData(array);
        }
  
        /// <summary>
        /// Gets the size of the serialized data.
        /// </summary>
        /// <param name="maxSize">The maximum size of the actual data.</param>
        /// <returns>The maximum data size with the type precision</returns>
        public int GetSerializedDataSize(int maxSize)
        {
            // The four bytes are the type header that GetValueType skips; e.g. a maxSize of 100
            // gives 104.
            return 4 + maxSize;
        }

        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns>ESerializedAttributeType.</returns>
        private ESerializedAttributeType GetValueType(ref ArraySegment<byte> array)
        {
            // The Int32 converter reads the id from the start of the segment; the enum cast
            // accepts any number, and numbers with no matching case fall into the null converter
            // path.
            ESerializedAttributeType valueType = (ESerializedAttributeType)this.GetAttributeConverter(ESerializedAttributeType.Int32).DeserializeData(array);
            // Moves the view four bytes forward over the same backing array; a segment shorter
            // than four bytes gives a negative count, which the ArraySegment constructor rejects.
            array = new ArraySegment<byte>(array.Array, array.Offset + 4, array.Count - 4);
            return valueType;
        }

        /// <summary>
        /// Sets the value type.
        /// </summary>
        /// <param name="valueType">Type of the value.</param>        
        private byte[] SetValueType(ESerializedAttributeType valueType)
        {
            // Writes the enum through the Int32 converter so the header has the same four-byte
            // form GetValueType reads.
            return this.GetAttributeConverter(ESerializedAttributeType.Int32).SerializeData(valueType);
        }

        /// <summary>
        /// Gets an attribute converter.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>A IAttributeConverter</returns>
        private IAttributeConverter GetAttributeConverter(Type dataType)
        {
            // Checked before the TypeCode switch because arrays report TypeCode.Object; every
            // array type, not only byte[], lands on the byte array converter.
            if(dataType.IsArray)
            {
                return new ByteArrayAttributeConverter();
            }

            switch (Type.GetTypeCode(dataType))
            {
                case TypeCode.Boolean:
                    return new BooleanAttributeConverter();
                // These types have no converter and return null, so SerializeValue throws
                // InvalidDataTypeException for them.
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    return null;
                case TypeCode.Byte:
                    return new ByteAttributeConverter();
                case TypeCode.Int16:
                    return new Int16AttributeConverter();
                case TypeCode.Int32:
                    return new Int32AttributeConverter();
                case TypeCode.Int64:
                    return new Int64AttributeConverter();
                case TypeCode.Decimal:
                    // decimal maps to the currency converter; the id switch maps the Currency id
                    // back to the same converter.
                    return new CurrencyAttributeConverter();
                case TypeCode.Double:
                    return new DoubleAttributeConverter();
                case TypeCode.Single:
                    return new FloatAttributeConverter();
                case TypeCode.Char:
                    // char is rejected like the unsigned types.
                    return null;
                case TypeCode.String:
                    // Strings are always written as UTF-16 under the UnicodeString id; the UTF-8
                    // String id is only ever read.
                    return new UnicodeStringAttributeConverter();
                case TypeCode.DateTime:
                    return new DateTimeAttributeConverter();
            }

            // DBNull, Object and every other TypeCode fall through to null.
            return null;
        }

        /// <summary>
        /// Gets an attribute converter.
        /// </summary>
        /// <param name="type">The Serialized Type.</param>
        /// <returns>A IAttributeConverter</returns>
        private IAttributeConverter GetAttributeConverter(ESerializedAttributeType type)
        {
            // Mirrors the type switch above, plus the UTF-8 String id, which no .NET type maps to
            // there.
            switch(type)
            {
                case ESerializedAttributeType.Boolean:
                    return new BooleanAttributeConverter();
                case ESerializedAttributeType.Byte:
                    return new ByteAttributeConverter();
                case ESerializedAttributeType.Int16:
                    return new Int16AttributeConverter();
                case ESerializedAttributeType.Int32:
                    return new Int32AttributeConverter();
                case ESerializedAttributeType.Int64:
                    return new Int64AttributeConverter();
                case ESerializedAttributeType.Currency:
                    return new CurrencyAttributeConverter();
                case ESerializedAttributeType.Float:
                    return new FloatAttributeConverter();
                case ESerializedAttributeType.Double:
                    return new DoubleAttributeConverter();
                case ESerializedAttributeType.String:
                    return new StringAttributeConverter();
                case ESerializedAttributeType.UnicodeString:
                    return new UnicodeStringAttributeConverter();
                case ESerializedAttributeType.DateTime:
                    return new DateTimeAttributeConverter();
                case ESerializedAttributeType.ByteArray:
                    return new ByteArrayAttributeConverter();
            }

            // Unknown ids, including any number outside the enum, return null.
            return null;
        }
    }

    /// <summary>
    /// Encrypts and decrypts single attribute values as byte arrays with a "CRBI:" header; values
    /// without that header pass through the Valid methods unchanged.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class AttributeCryptographyService : IAttributeCryptographyService
    {

        #region Constants

        /// <summary>
        /// The crypt prefix
        /// </summary>
        private const string CryptPrefix = "CRBI:";

        /// <summary>
        /// The crypt base64 prefix
        /// </summary>
        private const string CryptBase64Prefix = "Q1JCST";
        #endregion

        #region Fields

        /// <summary>
        /// The array converter service
        /// </summary>
        private readonly IAttributeConverterFactory _attributeConverterFactory;

        /// <summary>
        /// The cryptography parameters service
        /// </summary>
        private readonly ICryptographyParametersFactory _cryptographyParametersFactory;

        /// <summary>
        /// The cryptography service
        /// </summary>
        private readonly ICryptographyProviderFactory _cryptographyService;

        /// <summary>
        /// The hash service
        /// </summary>
        private readonly IHashProviderFactory _hashService;

        /// <summary>
        /// The parameters
        /// </summary>
        private CryptographyConfiguration _params;

        #endregion

        #region Attributes

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        private CryptographyConfiguration Params
        {
            get
            {
                // Configuration is loaded on first access and cached until CleanKey resets it,
                // after which the next access reloads it from the factory.
                if (_params == null)
                {
                    this._params = this._cryptographyParametersFactory.GetInstance(ECryptographyParameters.AttributeParameters).LoadConfiguration();
                }
                return _params;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeCryptographyService" /> class.
        /// </summary>
        /// <param name="attributeConverterFactory">The attribute converter factory.</param>
        /// <param name="cryptographyParametersFactory">The cryptography parameters factory.</param>
        /// <param name="cryptographyService">The cryptography service.</param>
        /// <param name="hashService">The hash service.</param>
        public AttributeCryptographyService(IAttributeConverterFactory attributeConverterFactory, 
            ICryptographyParametersFactory cryptographyParametersFactory, 
            ICryptographyProviderFactory cryptographyService,
            IHashProviderFactory hashService)
        {
            _attributeConverterFactory = attributeConverterFactory;
            _cryptographyService = cryptographyService;
            _hashService = hashService;
            _cryptographyParametersFactory = cryptographyParametersFactory;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Encrypts the data.
        /// </summary>
        /// <param name="value">The unencrypted value.</param>
        /// <returns>The encrypted data using current algorithms.</returns>
        public object EncryptData(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return value;
            }

            KeyInfo info;
            // Hashes the configured secret with the configured hash algorithm into a KeyInfo; the
            // same secret and hash algorithm must be used again to decrypt.
            this._hashService.GenerateKey(this.Params.Parameters.HashAlgorithm, this.Params.Key.Key, out info);
            
            try
            {
                // Serialization errors, such as an unsupported type, surface here and still pass
                // through the finally block.
                var arrayData = this._attributeConverterFactory.SerializeValue(value);
                // The ids written into the header come from the current configuration, so
                // DecryptData can later rebuild the key and cipher from the data alone even after
                // the configuration changes.
                return 
                    AddPrefixWithEncryptionVersion(
                        _cryptographyService.EncryptData(this.Params.Parameters.SymetricAlgorithm, info, arrayData), 
                        this.Params.Parameters.SymetricAlgorithm, 
                        this.Params.Parameters.HashAlgorithm);
            }
            finally
            {
                // Wipes the derived key whether encryption succeeded or threw.
                info.Clean();
            }
        }

        /// <summary>
        /// Decrypts the data.
        /// </summary>
        /// <param name="array">The encrypted data</param>
        /// <returns>The unencrypted data using the algorithm defined in the prefix</returns>
        public object DecryptData(object array)
        {
            // null and DBNull pass through, matching EncryptData.
            if (array == null || array == DBNull.Value)
            {
                return array;
            }

            ECryptographicSymetricProvider ecryptionVersion = ECryptographicSymetricProvider.None;
            ECryptographicHashProvider hashVersion = ECryptographicHashProvider.None;

            // The cast throws InvalidCastException for any non-byte[] value; a too-short or
            // unprefixed array throws CryptographyServiceException from the helper.
            var segment = RemovePrefixAndGetEncryptionVersion((byte[]) array, out ecryptionVersion, out hashVersion);
            KeyInfo info;
            // The hash id comes from the data's header, the secret from the current configuration.
            this._hashService.GenerateKey(hashVersion, this.Params.Key.Key, out info);
            
            try
            {
                // The symmetric id also comes from the header; an id with no registered provider
                // makes the provider factory throw.
                byte[] dataBeforeAdapter = this._cryptographyService.DecryptData(ecryptionVersion, info, segment.CloneSegment());
                // The decrypted buffer holds [type header][data] exactly as SerializeValue wrote
                // it.
                return this._attributeConverterFactory.DeserializeValue(new ArraySegment<byte>(dataBeforeAdapter));
            }
            finally
            {
                info.Clean();
            }
        }

        /// <summary>
        /// Decrypts the valid data.
        /// </summary>
        /// <param name="value">The encrypted data value.</param>
        /// <returns>The decrypted value if valid, else the same value</returns>
        public object DecryptValidData(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return value;
            }
            // Only byte arrays that carry the prefix and at least one byte after the two id bytes
            // are decrypted; anything else, e.g. a plain string, is returned as is.
            if (!IsValidEncryptedData(value))
            {
                return value;
            }
            return DecryptData(value);
        }

        /// <summary>
        /// Calculates the maximum length bytes.
        /// </summary>
        /// <param name="maxLength">Maximum length of data</param>
        /// <returns>The number of bytes required to store the encrypted data</returns>
        public int CalculateMaxLengthBytes(int maxLength)
        {
            // The header is the five prefix characters, each a single UTF-8 byte, plus the two id
            // bytes, i.e. 7.
            var headerSize = CryptPrefix.Length + 2;
            // First we need to compute the needed space for the data itself, to later get an encrypted buffer estimation
            var serializedBytesSize = this._attributeConverterFactory.GetSerializedDataSize(maxLength);
            // Example with a 16-byte block: maxLength 100 → serialized 104 → (104/16 + 1) × 16 =
            // 112 → 112 + 7 = 119 bytes.
            return headerSize + this._cryptographyService.GetEstimatedEncryptedDataSize(this.Params.Parameters.SymetricAlgorithm, serializedBytesSize);
        }

        /// <summary>
        /// Indicates whether the value is encrypted or not
        /// </summary>
        /// <param name="value">The data already loaded</param>
        /// <returns>True if the data were encrypted, else false</returns>
        public bool IsEncrypted(object value)
        {
            // Checks shape only, a byte[] with the prefix; it does not try to decrypt.
            return IsValidEncryptedData(value);
        }

        /// <summary>
        /// Converts to base64.
        /// </summary>
        /// <param name="encryptedData">The encrypted data.</param>
        /// <returns>The encrypted data represented in Base 64 string.</returns>
        public string ConvertToBase64(byte[] encryptedData)
        {
            return Convert.ToBase64String(encryptedData);
        }

        /// <summary>
        /// Decrypts the valid base64 String.
        /// </summary>
        /// <param name="possibleEncryptedString">The possible encrypted string.</param>
        /// <returns>The decrypted string or the possibleEncrytedString</returns>
        public object DecryptValidBase64(object possibleEncryptedString)
        {
            // Only strings starting with the CryptBase64Prefix constant are tried; other objects,
            // including null, come back unchanged.
            if (!IsValidEncryptedString(possibleEncryptedString))
            {
                return possibleEncryptedString;
            }

            try
            {
                var bytes = Convert.FromBase64String((string)possibleEncryptedString);
                // DecryptData still checks the decoded bytes for the "CRBI:" prefix and throws if
                // it is missing.
                return this.DecryptData(bytes);                
            }
            catch
            {
                // Any failure, whether bad Base64, a missing prefix, an unknown algorithm id or a
                // decryption error, returns the input unchanged, so callers cannot tell an
                // undecryptable value from plain text.
                return possibleEncryptedString;
            }
        }

        /// <summary>
        /// Cleans the key data.
        /// </summary>
        public void CleanKey()
        {
            // Dropping the cache and clearing the factory's instance means the next Params access
            // loads a fresh configuration.
            this._params = null;
            this._cryptographyParametersFactory.GetInstance(ECryptographyParameters.AttributeParameters).Clear();
        }

        /// <summary>
        /// Adds the prefix to indicate that is encrypted data.
        /// The prefix includes the version CryptoAlgorithm and HashAlgorithm used for encryption.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="encryptionVersion">The encryption version.</param>
        /// <param name="hashVersion">The hash version.</param>
        /// <returns>The encrypted data including the prefix</returns>
        private static byte[] AddPrefixWithEncryptionVersion(byte[] data, ECryptographicSymetricProvider encryptionVersion, ECryptographicHashProvider hashVersion)
        {
            // Layout: "CRBI:" bytes at 0–4, symmetric id at 5, hash id at 6, ciphertext from 7;
            // each id is cast to a byte, so only the low eight bits of its enum value are kept.
            return Encoding.UTF8.GetBytes(CryptPrefix).Append(new byte[]
            {
                (byte) encryptionVersion,
                (byte) hashVersion
            }).Append(data);
        }

        /// <summary>
        /// Determines whether [is valid encrypted data] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is valid encrypted data] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidEncryptedData(object value)
        {
            // Validar que es de tipo arreglo de bytes
            var array = (value as byte[]);
            if (array == null)
            {
                return false;
            }

            // El arreglo debe ser mayor a lo que contiene el prefijo
            if (CryptPrefix.Length + 2 >= array.Length)
            {
                // An array of exactly 7 bytes, i.e. a header with no ciphertext, is rejected too.
                return false;
            }

            // El arreglo debe comenzar con el patron de encriptado
            var prefix = Encoding.UTF8.GetBytes(CryptPrefix);
            // Compares byte by byte; the length check above guarantees these indexes exist.
            for (int i = 0; i < prefix.Length; i++)
            {
                if (array[i] != prefix[i])
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Determines whether [is valid encrypted string] [the specified value].
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if [is valid encrypted String] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsValidEncryptedString(object value)
        {
            var array = value as string;
            if (array == null)
            {
                return false;
            }
            // Ordinal comparison, so culture settings never affect the match.
            return array.StartsWith(CryptBase64Prefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Removes the prefix and gets encryption version.
        /// </summary>
        /// <param name="array">The data.</param>
        /// <param name="encryptionVersion">The encryption version.</param>
        /// <param name="hashVersion">The hash version.</param>
        /// <returns>The encrypted data without the prefix </returns>
        /// <exception cref="CryptographyServiceException">
        /// Invalid encrypted data Length
        /// or
        /// Invalid encrypted data
        /// </exception>
        private static ArraySegment<byte> RemovePrefixAndGetEncryptionVersion(byte[] array, out ECryptographicSymetricProvider encryptionVersion, out ECryptographicHashProvider hashVersion)
        {
            // El arreglo debe ser mayor a lo que contiene el prefijo
            if (CryptPrefix.Length + 2 >= array.Length)
            {
                // Same length rule as IsValidEncryptedData, but it throws instead of returning
                // false, because DecryptData requires encrypted input.
                throw new CryptographyServiceException("Invalid encrypted data Length");
            }
            var prefix = Encoding.UTF8.GetBytes(CryptPrefix);
            var startIndex = 0;
            for (; startIndex < prefix.Length; startIndex++)
            {
                if (array[startIndex] != prefix[startIndex])
                {
                    throw new CryptographyServiceException("Invalid encrypted data");
                }
            }
            // startIndex is 5 when the loop ends, so bytes 5 and 6 hold the ids and the returned
            // segment starts at 7.
            encryptionVersion = (ECryptographicSymetricProvider) array[startIndex++];
            hashVersion = (ECryptographicHashProvider) array[startIndex++];
            return new ArraySegment<byte>(array, startIndex, array.Length - startIndex);
        }

        #endregion

    }

    /// <summary>
    /// Service locator for service AttributeCryptographyService
    /// This is used in legacy code and must not used in new code. 
    /// In new code, request the service using the constructor or asserting with Lazy 
    /// </summary>
    public class AttributeCryptographyServiceServiceLocator : GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>
    {
    }
}
