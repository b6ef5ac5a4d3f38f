using System;

namespace PrireNor.Globalization.TimeZone
{
	// <summary>
	// Converts between byte arrays and integer values in a given byte order. The concrete
	// little-endian and big-endian converters are in TimeConverter.cs.
	// </summary>
	public abstract class EndianBitConverter
	{
		#region Converters

		private static readonly EndianBitConverter m_Big = new BigEndianBitConverter();

		// <summary>
		// Converter which always reads and writes big-endian (the byte order of TZif files).
		// </summary>
		public static EndianBitConverter Big
		{
			get { return m_Big; }
		}

		#endregion

		#region Endianness

		// <summary>
		// Indicates the byte order ("endianess") in which data is converted using this class.
		// </summary>
		public abstract Boolean IsLittleEndian();

		// <summary>
		// Indicates the endianness of this converter.
		// </summary>
		public abstract Endianness Endianness { get; }

		#endregion

		#region Conversions

		// <summary>
		// Returns a 32-bit signed integer converted from four bytes at a specified position.
		// </summary>
		public int ToInt32(byte[] value, int startIndex)
		{
			return unchecked((int)FromBytes(value, startIndex, 4));
		}

		// <summary>
		// Returns a 64-bit signed integer converted from eight bytes at a specified position.
		// </summary>
		public long ToInt64(byte[] value, int startIndex)
		{
			return FromBytes(value, startIndex, 8);
		}

		// <summary>
		// Copies the specified number of bytes from value to buffer, starting at index.
		// </summary>
		protected abstract void CopyBytesImpl(long value, int bytes, byte[] buffer, int index);

		// <summary>
		// Returns a value built from the specified number of bytes from the given buffer,
		// starting at index.
		// </summary>
		protected abstract long FromBytes(byte[] buffer, int startIndex, int bytesToConvert);

		#endregion
	}
}
