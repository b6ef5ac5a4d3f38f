/*
 * Provides an extension method To<T> that converts a value by looking up a conversion function
 * keyed by the target type, in a static table filled once by the static constructor. Null and
 * DBNull give null, a value already of type T is returned as is, and a Nullable target uses the
 * converter of its underlying type. The Guid converter parses 36-character strings. For any other
 * input it derives a version 5 name-based UUID from the text, hashing it with SHA-1 under a fixed
 * namespace GUID.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace PrireNor.Commons.Converter
{
	/// <summary>
	/// Local converter class.
	/// </summary>
	public static class ConvertType
	{
		private static readonly IDictionary<Type, Func<object, object>> _converterFunctions;
		private static readonly Guid UrlNamespace = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");

		/// <summary>
		/// Initializes the <see cref="ConvertType"/> class.
		/// </summary>
		static ConvertType()
		{
			// Only these four target types have converters, so any other value that is not already
			// of type T leads to NotSupportedException in To.
			_converterFunctions = new Dictionary<Type, Func<object, object>>
			{
				{ typeof(bool), ConvertToBoolean },
				{ typeof(short), ConvertToShort },
				{ typeof(Guid), ConvertToGuid },
				{ typeof(int), ConvertToInt }
			};
		}

		/// <summary>
		/// To the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <exception cref="System.NotSupportedException"></exception>
		public static object To<T>(this object source)
		{
			object destination = null;
			if (source != null && source != DBNull.Value)
			{
				// Nullable<X> is unwrapped to X for the table lookup. Example: To<int?>("5") uses
				// ConvertToInt and returns a boxed 5. A boxed int passes the is T test directly,
				// since it already counts as int?. The result is always typed object, so callers
				// must cast it.
				Type destinationType = typeof(T);

				// Manage special case of Nullables
				if (typeof(T).IsGenericType && typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>))
					destinationType = typeof(T).GenericTypeArguments[0];
				
				// Check result type
				if (source is T)
					// Don't need conversion
					destination = source;
				else if (_converterFunctions.ContainsKey(destinationType))
					// Call the conversion function 
					destination = _converterFunctions[destinationType](source);
				else
					// Throw exception if we don't understand what to do
					throw new NotSupportedException();
			}

			return destination;
		}

		#region [ Local Methods ]

		/// <summary>
		/// Converts to int32.
		/// </summary>
		/// <param name="source">The source.</param>
		private static object ConvertToInt(object source)
		{
			return Convert.ToInt32(source);
		}

		/// <summary>
		/// Converts to boolean.
		/// </summary>
		/// <param name="source">The source.</param>
		private static object ConvertToBoolean(object source)
		{
			object destination = null;
			// Matching on the text lets both 1 and "1" become true. Any other text goes through
			// Convert.ToBoolean, which accepts True or False in any case and throws
			// FormatException otherwise, so 2 fails.
			switch (source.ToString())
			{
				case "1":
					destination = true;
					break;

				case "0":
					destination = false;
					break;
				
				default:
					destination = Convert.ToBoolean(source.ToString());
					break;
			}

			return destination;
		}

		/// <summary>
		/// Converts to int16.
		/// </summary>
		/// <param name="source">The source.</param>
		private static object ConvertToShort(object source)
		{
			// Converts by way of the text, so both "12" and 12 work. Values outside the short
			// range throw OverflowException.
			return Convert.ToInt16(source.ToString());
		}

		/// <summary>
		/// Converts to GUID.
		/// </summary>
		/// <param name="source">The source.</param>
		private static object ConvertToGuid(object source)
		{
			Guid destination = Guid.Empty;
			var parsed = false;
			// Only the 36-character hyphenated form is parsed. Braced or 32-digit text, and a
			// 36-character string that fails to parse, are hashed into a name-based GUID instead.
			if (source.GetType().IsAssignableFrom(typeof(Guid)))
				destination = (Guid)source;
			else if (source.GetType().IsAssignableFrom(typeof(string)))
			{
				// Source is string so it could be parsed
				if (((string)source).Length == 36)
					parsed = Guid.TryParse((string) source, out destination);
			}

			if (!parsed)
				destination = Create(UrlNamespace, source.ToString());

			return destination;
		}

		/// <summary>
		/// Creates a GUID.
		/// </summary>
		/// <param name="namespaceId">The namespace id.</param>
		/// <param name="sourceText">The source text.</param>
		/// <exception cref="System.ArgumentNullException">sourceText</exception>
		private static Guid Create(Guid namespaceId, string sourceText)
		{
			int VERSION = 5;

			if (sourceText == null)
				throw new ArgumentNullException("sourceText");

			byte[] nameBytes = Encoding.UTF8.GetBytes(sourceText);
			byte[] namespaceBytes = namespaceId.ToByteArray();
			// Guid stores its first three fields little-endian, while the name-based scheme hashes
			// the namespace in network byte order. The bytes are therefore reordered before
			// hashing and put back at the end.
			SwapByteOrder(namespaceBytes);

			byte[] data;
			using (HashAlgorithm algorithm = SHA1.Create())
			{
				// The namespace bytes are hashed first and the name last, as one continuous input.
				algorithm.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
				algorithm.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
				data = algorithm.Hash;
			}

			byte[] value = new byte[16];
			Array.Copy(data, 0, value, 0, 16);
			// Keeps the low nibble and writes version 5 into the high nibble. Example: 0xAB
			// becomes 0x0B | 0x50 = 0x5B.
			value[6] = (byte)((value[6] & 0x0F) | (VERSION << 4));
			// Sets the top two bits to 10, the variant this scheme uses. Example: 0xFF becomes
			// 0x3F | 0x80 = 0xBF.
			value[8] = (byte)((value[8] & 0x3F) | 0x80);

			SwapByteOrder(value);
			return new Guid(value);
		}

		/// <summary>
		/// Swaps the byte order.
		/// </summary>
		/// <param name="guid">The GUID.</param>
		private static void SwapByteOrder(byte[] guid)
		{
			// Reverses the four-byte first field and each of the two two-byte fields, while bytes
			// 8 to 15 keep their order.
			SwapBytes(guid, 0, 3);
			SwapBytes(guid, 1, 2);
			SwapBytes(guid, 4, 5);
			SwapBytes(guid, 6, 7);
		}

		/// <summary>
		/// Swaps the bytes.
		/// </summary>
		/// <param name="guid">The GUID.</param>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		private static void SwapBytes(byte[] guid, int left, int right)
		{
			byte temp = guid[left];
			guid[left] = guid[right];
			guid[right] = temp;
		}
		#endregion
    }
}
