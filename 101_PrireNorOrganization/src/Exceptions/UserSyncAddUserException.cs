/*
 * Declares a separate exception type whose constructors just pass the message and inner exception
 * on to Exception, so callers can catch it on its own.
 */
using System;

namespace PrireNor.Organization.Exceptions
{
	public class UserSyncAddUserException : Exception
	{
		public UserSyncAddUserException()
		{

		}

		public UserSyncAddUserException(string message) : base(message)
		{

		}

		public UserSyncAddUserException(string message, Exception ex) : base(message, ex)
		{

		}
	}
}
