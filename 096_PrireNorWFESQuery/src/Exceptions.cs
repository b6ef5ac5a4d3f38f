using System;
using System.Text;
using Prirenor.Injection;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Defs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query
{
	/// <summary>
	///		Exception in the WI Query.
	/// </summary>
	[Serializable]
    public class CWIQueryTooComplexException : BaseApplicationException
	{
        /// <summary>
        /// Even the parameterless constructor writes an event log entry; with empty text and no
        /// inner exception, that entry holds no sections.
        /// </summary>
        public CWIQueryTooComplexException()
		{
			// SaveToAppLog reads sMessage.Length and sSQLQuery.Length, so empty strings are passed
			// here because null would throw NullReferenceException.
			SaveToAppLog("", null, "");
			this.Prefix = EPrefix.Web;
		}

        public CWIQueryTooComplexException(ENumberError idError, string sMessage) : base(idError, sMessage)
		{
			// A null sMessage makes SaveToAppLog throw NullReferenceException before anything is
			// logged.
			SaveToAppLog(sMessage, null, "");
			this.Prefix = EPrefix.Web;
		}

        public CWIQueryTooComplexException(ENumberError idError, string sMessage, System.Exception inner) : base(idError, sMessage, inner)
		{
			SaveToAppLog(sMessage, inner, "");
			this.Prefix = EPrefix.Web;
        }

        /// <summary>
        /// This overload is the only one that puts the SQL text into the log entry.
        /// </summary>
        public CWIQueryTooComplexException(ENumberError idError, string sMessage, System.Exception inner, string sSQLQuery) : base(idError, sMessage, inner)
        {
            SaveToAppLog(sMessage, inner, sSQLQuery);
            this.Prefix = EPrefix.Web;
        }

        // Constructor needed for serialization
        // when exception propagates from a remoting server to the client.
		public CWIQueryTooComplexException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			// Deserialization restores the exception without logging it again.
			this.Prefix = EPrefix.Web;
		}


        /// <summary>
        /// This overload skips logging and lets the caller choose the Prefix instead of always
        /// using Web.
        /// </summary>
        public CWIQueryTooComplexException(ENumberError idError, string message, EPrefix Prefix) : base(idError, message)
        {
            this.Prefix = Prefix;
        }



        /// <summary>
        /// Save this excepcion and inner exception to the log
        /// </summary>
		private void SaveToAppLog(string sMessage, System.Exception inner, string sSQLQuery)
		{
			// The log text is built from up to three sections, and each is added only when it has
			// content.
			StringBuilder sInnerExceptionDesc = new StringBuilder();
			
			if (sMessage.Length > 0)
			{
				sInnerExceptionDesc.Append("Error Message: \n");
				sInnerExceptionDesc.Append(sMessage);
				sInnerExceptionDesc.Append("\n\n");
			}
			if (inner != null)
			{
				sInnerExceptionDesc.Append("Stack Trace: \n");
				// Only the inner exception's stack trace is logged, not its message.
				sInnerExceptionDesc.Append(inner.StackTrace);
				sInnerExceptionDesc.Append("\n\n");
			}
			if (sSQLQuery.Length > 0)
			{
				sInnerExceptionDesc.Append("SQL query: \n");
				sInnerExceptionDesc.Append(sSQLQuery);
				sInnerExceptionDesc.Append("\n\n");
			}
	

		    // A failure while writing the event log is rethrown as CWIQueryException, so
		    // constructing this exception can itself throw.
		    try
		    {
			    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(sInnerExceptionDesc.ToString(), System.Diagnostics.EventLogEntryType.Error);
		    }
		    catch (System.Exception e)
		    {
			    // The original message is kept, and the logging failure becomes the inner
			    // exception.
			    throw new CWIQueryException(BaseApplicationException.ENumberError.eSaveErrorInAppLog, sMessage, e);
		    }
        }
   	}	  
 
    
    

	/// <summary>
	///		Exception in the WI Query.
	/// </summary>
	[Serializable]
    public class CWIQueryException : BaseApplicationException
	{
        /// <summary>
        /// Like the other exceptions below, this class does not log; it only sets the Web prefix.
        /// </summary>
        public CWIQueryException()
        {
            this.Prefix = EPrefix.Web;
        }

        public CWIQueryException(ENumberError idError, string sMessage) : base(idError, sMessage)
        {
            this.Prefix = EPrefix.Web;
        }

        public CWIQueryException(ENumberError idError, string sMessage, System.Exception inner) : base(idError, sMessage, inner)
		{
            this.Prefix = EPrefix.Web;
		}

        // Constructor needed for serialization
        // when exception propagates from a remoting server to the client.
		public CWIQueryException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            // The Prefix is set again after deserialization, so a deserialized exception also
            // carries Web.
            this.Prefix = EPrefix.Web;
		}
   	}

	/// <summary>
	///		Exception in the WI Query for stored queries.
	/// </summary>
	[Serializable]
	public class CStoredQueryException : BaseApplicationException
	{
		public CStoredQueryException()
		{
            this.Prefix = EPrefix.Web;
		}

		public CStoredQueryException(ENumberError idError, string sMessage) : base(idError, sMessage)
		{
            this.Prefix = EPrefix.Web;
		}

		public CStoredQueryException(ENumberError idError, string sMessage, System.Exception inner) : base(idError, sMessage, inner)
		{
            this.Prefix = EPrefix.Web;
		}

		// Constructor needed for serialization
		// when exception propagates from a remoting server to the client.
		public CStoredQueryException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            this.Prefix = EPrefix.Web;
		}
	}   	


	/// <summary>
	///		Exception when there is no defined application
	/// </summary>
	[Serializable]
	public class CNoApplicationException : BaseApplicationException
	{
		public CNoApplicationException()
		{
            this.Prefix = EPrefix.Web;
		}

		public CNoApplicationException(ENumberError idError, string sMessage) : base(idError, sMessage)
		{
            this.Prefix = EPrefix.Web;
		}

		public CNoApplicationException(ENumberError idError, string sMessage, System.Exception inner) : base(idError, sMessage, inner)
		{
            this.Prefix = EPrefix.Web;
		}

		// Constructor needed for serialization
		// when exception propagates from a remoting server to the client.
		public CNoApplicationException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            this.Prefix = EPrefix.Web;
		}
	}   	


	/// <summary>
	///		Exception in a WI Query where the number of results is too big.
	/// </summary>
	[Serializable]
	public class CQueryResultsCountTooBigException : BaseApplicationException
	{
		public CQueryResultsCountTooBigException()
		{
            this.Prefix = EPrefix.Web;
		}

		public CQueryResultsCountTooBigException(ENumberError idError, string sMessage) : base(idError, sMessage)
		{
            this.Prefix = EPrefix.Web;
		}

		public CQueryResultsCountTooBigException(ENumberError idError, string sMessage, System.Exception inner) : base(idError, sMessage, inner)
		{
            this.Prefix = EPrefix.Web;
		}

		// Constructor needed for serialization
		// when exception propagates from a remoting server to the client.
		public CQueryResultsCountTooBigException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            this.Prefix = EPrefix.Web;
		}
	}   	


	/// <summary>
	///		Exception in the WI Query.
	/// </summary>
	[Serializable]
	public class CQueryUserWithoutOrganizationException : BaseApplicationException
	{
		public CQueryUserWithoutOrganizationException()
		{
            this.Prefix = EPrefix.Web;
		}

        public CQueryUserWithoutOrganizationException(ENumberError idError, string sMessage)
            : base(idError, sMessage)
		{
            this.Prefix = EPrefix.Web;
		}

        public CQueryUserWithoutOrganizationException(ENumberError idError, string sMessage, System.Exception inner)
            : base(idError, sMessage, inner)
		{
            this.Prefix = EPrefix.Web;
		}

		// Constructor needed for serialization
		// when exception propagates from a remoting server to the client.
		public CQueryUserWithoutOrganizationException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
            this.Prefix = EPrefix.Web;
		}
	}    
}
