namespace PrireNor.Globalization.TimeZone
{
	// <summary>
	// Byte order in which an EndianBitConverter reads and writes values.
	// </summary>
	public enum Endianness
	{
		// <summary>
		// Least significant byte first.
		// </summary>
		LittleEndian,
		// <summary>
		// Most significant byte first, as in the tz database (TZif) files.
		// </summary>
		BigEndian
	}
}
