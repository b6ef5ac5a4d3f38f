/*
 * Exceptions for key attribute failures. The base type can record the name of the attribute
 * involved, and its subtype lets callers catch that narrower case on its own.
 */
using System;

namespace PrireNor.EntityManager
{
	internal class KeyAttributeException : Exception
	{
		public string AttributeName { get; private set; }

		public KeyAttributeException(string message) : base(message)
		{
		}

		public KeyAttributeException(string message, string attributeName) : base(message)
		{
			AttributeName = attributeName;
		}
	}

	internal class KeyAttributeNullException : KeyAttributeException
	{
		public KeyAttributeNullException(string message) : base(message)
		{
		}

		public KeyAttributeNullException(string message, string attributeName) : base(message, attributeName)
		{
		}
	}
}
