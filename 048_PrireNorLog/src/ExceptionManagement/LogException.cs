/*
 * Base exception of the log component. The four constructors with the usual exception signatures
 * set Prefix to EPrefix.Log and write the exception to the event log through an IEventLogService
 * obtained from the service locator. The two overloads that take an explicit EPrefix store that
 * prefix and do not write to the event log.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Runtime.Serialization;
using PrireNor.Defs;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Injection;

namespace PrireNor.Log.ExceptionManagement
{
	[Serializable]
	public class LogException : BaseApplicationException
	{
		public LogException()
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		public LogException(ENumberError idError, string message) : base(
			idError, message)
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		public LogException(ENumberError idError, string message, Exception inner)
			: base(idError, message, inner)
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		/// <summary>
		/// Deserialising an instance also writes it to the event log, so a rehydrated exception is
		/// logged again.
		/// </summary>
		protected LogException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Prefix = EPrefix.Log;
			registerErrorInEventLog(this);
		}

		public LogException(ENumberError idError, string message, EPrefix Prefix)
			: base(idError, message)
		{
			this.Prefix = Prefix;
		}

		public LogException(ENumberError idError, string message, Exception inner, EPrefix Prefix)
			: base(idError, message, inner)
		{
			this.Prefix = Prefix;
		}

		/// <summary>
		/// Resolves the event log service at each call and passes it the text
		/// UtilServer.ExtractException builds from the exception; constructors call it after Prefix
		/// is set.
		/// </summary>
		protected void registerErrorInEventLog(Exception ex)
		{
			ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.ExtractException(ex));
		}
	}
}
