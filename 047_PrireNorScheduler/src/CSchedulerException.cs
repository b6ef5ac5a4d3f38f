/*
 * Scheduler error type derived from BaseApplicationException. Each constructor, including the
 * protected serialization one, sets Prefix to EPrefix.Scheduler after the base constructor runs,
 * so every instance carries the scheduler prefix.
 */
using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.Scheduler
{
	public class CSchedulerException:BaseApplicationException
	{

		public CSchedulerException()
		{
			Prefix = EPrefix.Scheduler;
		}

		public CSchedulerException(ENumberError idError,string sMessage):base(idError, sMessage)
		{
			Prefix= EPrefix.Scheduler;

		}

		public CSchedulerException(ENumberError idError,string sMessage, Exception inner):
			base(idError, sMessage, inner)
		{
			Prefix= EPrefix.Scheduler;
		}

		protected CSchedulerException( SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			Prefix= EPrefix.Scheduler;
		}
	}
}
