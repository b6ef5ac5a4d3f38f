/*
 * Declares a serializable exception type whose two constructors pass an error number and message,
 * plus an optional inner exception, to BaseApplicationException.
 */
using System;
using PrireNor.Defs;

namespace PrireNor.EntityManager
{
	[Serializable]
	public class ExternalProviderException : BaseApplicationException
	{
		public ExternalProviderException(BaseApplicationException.ENumberError idError, string message)
			: base(idError, message)
		{
		}

		public ExternalProviderException(BaseApplicationException.ENumberError idError, string message, Exception innerException)
			: base(idError, message, innerException)
		{
		}
	}
}
