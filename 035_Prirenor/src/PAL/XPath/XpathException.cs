using System;
using PrireNor.EntityManager;
using PrireNor.PAL.I18N;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for XpathException.
	/// </summary>
	public class XpathException:Exception
	{
		/// <summary>
		/// Wraps the underlying exception as the inner exception.
		/// </summary>
		public XpathException(string message, Exception e):base(message, e)
		{
		}
	}
}
