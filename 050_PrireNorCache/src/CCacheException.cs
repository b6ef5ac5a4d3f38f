/*
 * Cache-layer application exception. Every constructor, including the serialization one, sets
 * Prefix to EPrefix.Cache after the base constructor runs, so deserialized instances also carry
 * the cache prefix.
 */
using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.Cache
{	
	[Serializable()]
	public class CCacheException : BaseApplicationException
	{
		public CCacheException()
		{
			this.Prefix = EPrefix.Cache;
		}

		public CCacheException(ENumberError idError, string sMessage) : base (idError, sMessage)
		{
			this.Prefix = EPrefix.Cache;
		}

		public CCacheException(ENumberError idError, string sMessage, Exception inner) : base (idError, sMessage, inner)
		{
			this.Prefix = EPrefix.Cache;
		}

		protected CCacheException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			this.Prefix = EPrefix.Cache;
		}
	}
}
