/*
 * Exception type for attribute metadata errors; its four constructors hand an optional message and
 * inner cause unchanged to the BAException base.
 */
using System;
using PrireNor.PAL.Util;

namespace PrireNor.EntityManager.Entities
{
	public class AttributeMetaDataException : BAException
	{
		public AttributeMetaDataException() : base() {}
		public AttributeMetaDataException(String message) : base(message) {}
		public AttributeMetaDataException(Exception cause) : base(cause) {}
		public AttributeMetaDataException(String message, Exception cause) : base(message, cause) {}
	}
}
