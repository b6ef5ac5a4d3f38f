/*
 * An exception whose default message comes from Messages.LockedObject; a second constructor
 * accepts any message.
 */
using System;
using Prirenor.Catalog.Resources;

namespace Prirenor.Catalog.Exceptions.HttpExceptions
{
	public class LockedObjectException : Exception
    {
		public LockedObjectException() : base(Messages.LockedObject)
		{		
		}

		public LockedObjectException(string message) : base(message)
		{
		}
    }
}
