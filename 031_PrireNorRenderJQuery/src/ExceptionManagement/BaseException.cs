/*
 * Exception types for logon, rerouting and session expiry. SessionExpiredException derives from
 * MustLogonException, so any handler that catches MustLogonException also catches expired
 * sessions.
 */
using System;

namespace PrireNor.Render.JQuery.ExceptionManagement
{
	internal class MustLogonException : Exception
	{
		public MustLogonException(string message)
			: base(message)
		{
		}

	}

	internal class MustRerouteException : Exception
	{
		public MustRerouteException(string message)
			: base(message)
			{
			}
	}

	internal class SessionExpiredException : MustLogonException
	{
		public SessionExpiredException(string message)
			: base(message)
		{
		}
	}
}
