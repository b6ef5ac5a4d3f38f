/*
 * Exception type for attribute errors that adds no members; each constructor passes its message
 * and cause straight to BAException.
 */
using System;
using PrireNor.PAL.Util;

namespace PrireNor.EntityManager.Entities
{
	public class AttributeException : BAException
	{
		public AttributeException() : base() {}
		public AttributeException(String message) : base(message) {}
		public AttributeException(Exception cause) : base(cause) {}
		public AttributeException(String message, Exception cause) : base(message, cause) {}
	}
}
