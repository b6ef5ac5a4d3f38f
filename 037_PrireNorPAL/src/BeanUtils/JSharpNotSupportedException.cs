using System;

namespace PrireNor.PAL.BeanUtils
{
	/// <summary>
	/// An exception representing the situation when something unsupported in JSharp has used.
	/// </summary>
	public class JSharpNotSupportedException : Exception
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public JSharpNotSupportedException()
		{
		}
	} // End of JSharpNotSupportedException
}
