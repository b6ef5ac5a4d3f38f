/*
 * Exception for when no earlier login is found. It derives from BaseApplicationException directly
 * rather than from LogException. Each of its three constructors sets Prefix to EPrefix.Log and
 * writes the exception to the event log through its own registerErrorInEventLog.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs;

namespace PrireNor.Log.ExceptionManagement
{
	[Serializable]
	public class NoPreviousLoginFoundException : BaseApplicationException
	{
		public NoPreviousLoginFoundException()
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		public NoPreviousLoginFoundException(ENumberError idError, string message) : base(
			idError, message)
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		public NoPreviousLoginFoundException(ENumberError idError, string message, Exception inner)
			: base(idError, message, inner)
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		/// <summary>
		/// Looks up IEventLogService at call time rather than holding a reference.
		/// </summary>
		protected void registerErrorInEventLog(Exception ex)
		{
			ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.ExtractException(ex));
		}
	}
}
