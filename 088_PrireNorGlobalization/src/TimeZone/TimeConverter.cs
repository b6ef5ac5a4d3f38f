using System;

namespace PrireNor.Globalization.TimeZone
{
	#region Endianness representations

	// <summary>
	// Converter which always converts to little-endian format.
	// </summary>
	internal sealed class LittleEndianBitConverter : EndianBitConverter
	{
		// <summary>
		// Indicates the byte order ("endianess") in which data is converted using this class.
		// </summary>
		// <remarks>
		// Different computer architectures store data using different byte orders. "Big-endian"
		// means the most significant byte is on the left end of a word. "Little-endian" means the 
		// most significant byte is on the right end of a word.
		// </remarks>
		// <returns>true if the converter is little endian, false otherwise.</returns>
		public sealed override Boolean IsLittleEndian()
		{
			return true;
		}

		// <summary>
		// Indicates the endianness of this converter.
		// </summary>
		public sealed override Endianness Endianness
		{
			get { return PrireNor.Globalization.TimeZone.Endianness.LittleEndian; }
		}

		// <summary>
		// Copies the specified number of bytes from value to buffer, starting at index.
		// </summary>
		// <param name="value">The value to copy</param>
		// <param name="bytes">The number of bytes to copy</param>
		// <param name="buffer">The buffer to copy the bytes into</param>
		// <param name="index">The index to copy the bytes at.</param>
		protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
		{
			// Writes the least significant byte first. For example, 0x0102 written with 2 bytes
			// fills buffer[index]=0x02 and buffer[index+1]=0x01.
			for (int i = 0; i < bytes; i++)
			{
				buffer[i + index] = unchecked((byte)(value & 0xff));
				// An arithmetic shift, so bytes past the eighth repeat the sign byte. Only the
				// lowest 'bytes' bytes of value are written.
				value = value >> 8;
			}
		}

		// <summary>
		// Returns a value built from the specified number of bytes from the given buffer, 
		// starting at index.
		// </summary>
		// <param name="buffer">The data in byte array format</param> 
		// <param name="startIndex">The first index to use</param>
		// <param name="bytesToConvert">The number of bytes to convert</param>
		// <returns>The value built from the given bytes</returns>
		protected override long FromBytes(Byte[] buffer, Int32 startIndex, Int32 bytesToConvert)
		{
			long ret = 0;
			for (int i = 0; i < bytesToConvert; i++)
			{
				// Reads from the last byte back to the first, so the last byte ends up most
				// significant. For example, bytes {0x02,0x01} give 0x0102.
				ret = unchecked((ret << 8) | (byte)buffer[startIndex + bytesToConvert - 1 - i]);
			}
			return ret;
		}
	}

	// <summary>
	// Converter which always converts to big-endian format.
	// </summary>
	internal sealed class BigEndianBitConverter : EndianBitConverter
	{
		// <summary>
		// Indicates the byte order ("endianess") in which data is converted using this class.
		// </summary>
		// <remarks>
		// Different computer architectures store data using different byte orders. "Big-endian"
		// means the most significant byte is on the left end of a word. "Little-endian" means the 
		// most significant byte is on the right end of a word.
		// </remarks>
		// <returns>true if the converter is little endian, false otherwise.</returns>
		public sealed override Boolean IsLittleEndian()
		{
			return false;
		}

		// <summary>
		// Indicates the endianness of this converter.
		// </summary>
		#region Endianness
		public sealed override Endianness Endianness
		{
			get { return PrireNor.Globalization.TimeZone.Endianness.BigEndian; }
		}
		#endregion

		// <summary>
		// Copies the specified number of bytes from value to buffer, starting at index.
		// </summary>
		// <param name="value">The value to copy</param>
		// <param name="bytes">The number of bytes to copy</param>
		// <param name="buffer">The buffer to copy the bytes into</param>
		// <param name="index">The index to copy the bytes at.</param>
		protected override void CopyBytesImpl(long value, int bytes, byte[] buffer, int index)
		{
			// Fills from the last slot backwards, so the most significant byte lands at
			// buffer[index]. For example, 0x0102 written with 2 bytes gives {0x01,0x02}.
			int endOffset = index + bytes - 1;
			for (int i = 0; i < bytes; i++)
			{
				buffer[endOffset - i] = unchecked((byte)(value & 0xff));
				value = value >> 8;
			}
		}

		// <summary>
		// Returns a value built from the specified number of bytes from the given buffer, 
		// starting at index.
		// </summary>
		// <param name="buffer">The data in byte array format</param> 
		// <param name="startIndex">The first index to use</param>
		// <param name="bytesToConvert">The number of bytes to convert</param>
		// <returns>The value built from the given bytes</returns>
		protected override long FromBytes(Byte[] buffer, Int32 startIndex, Int32 bytesToConvert)
		{
			long ret = 0;
			for (int i = 0; i < bytesToConvert; i++)
			{
				// Each byte is zero-extended, so values shorter than 8 bytes are never
				// sign-extended. For example, {0xFF,0xFF} gives 65535, not -1.
				ret = unchecked((ret << 8) | buffer[startIndex + i]);
			}
			return ret;
		}
	}

	#endregion
}
