/*
 * Defines the exception types of the data access layer, all deriving from ApplicationException.
 * ProviderException is the base of five more specific types, so a single catch of it covers them
 * all. Each type offers the same four constructors: empty, with a message, with a message and an
 * inner exception, and the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Prirenor.DA.Exceptions
{
	/// <summary>
	/// Derives straight from ApplicationException rather than ProviderException, so a catch of
	/// ProviderException does not catch it.
	/// </summary>
	public class ConectionStringNotFoundException:ApplicationException
	{
		public ConectionStringNotFoundException()
		{
		}

		public ConectionStringNotFoundException(string sMessage)
			: base(sMessage)
		{
		}

		public ConectionStringNotFoundException(string sMessage, Exception inner)
			: base(sMessage, inner)
		{
		}

		/// <summary>
		/// Serialization constructor, used when the runtime rebuilds the exception from
		/// SerializationInfo.
		/// </summary>
		protected ConectionStringNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}

    /// <summary>
    /// Common base for provider failures; catching it also catches the five types below that derive
    /// from it.
    /// </summary>
    [Serializable]
    public class ProviderException : System.ApplicationException
    {
        public ProviderException()
        {

        }

        public ProviderException(string sMessage)
            : base(sMessage)
        {

        }

        /// <summary>
        /// Keeps the underlying error as InnerException so its details survive the wrap.
        /// </summary>
        public ProviderException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        protected ProviderException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }
    }

    [Serializable]
    public class LogonDeniedException : ProviderException
    {
        public LogonDeniedException()
        {

        }

        public LogonDeniedException(string sMessage)
            : base(sMessage)
        {

        }

        public LogonDeniedException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        /// <summary>
        /// This serialization constructor is public, whereas ProviderException and
        /// IntegrityConstraintException declare theirs protected.
        /// </summary>
        public LogonDeniedException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }
    }

    /// <summary>
    /// A ProviderException subtype; catch it before ProviderException when the handler must tell it
    /// apart.
    /// </summary>
    [Serializable]
    public class IntegrityConstraintException : ProviderException
    {
        public IntegrityConstraintException()
        {

        }

        public IntegrityConstraintException(string sMessage)
            : base(sMessage)
        {

        }

        public IntegrityConstraintException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        protected IntegrityConstraintException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }
    }

    [Serializable]
    public class ClientNotInstalledException : ProviderException
    {
        public ClientNotInstalledException()
        {

        }

        public ClientNotInstalledException(string sMessage)
            : base(sMessage)
        {

        }

        public ClientNotInstalledException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        public ClientNotInstalledException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }
    }

    [Serializable]
    public class ConnectIdentifierException : ProviderException
    {
        public ConnectIdentifierException()
        {

        }

        public ConnectIdentifierException(string sMessage)
            : base(sMessage)
        {

        }

        public ConnectIdentifierException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        public ConnectIdentifierException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            
        }
    }

    /// <summary>
    /// Like its siblings it adds no fields or members, so the type alone carries the meaning, while
    /// the message and inner exception go to the base.
    /// </summary>
    [Serializable]
    public class LostConnectionException : ProviderException
    {
        public LostConnectionException()
        {

        }

        public LostConnectionException(string sMessage)
            : base(sMessage)
        {

        }

        public LostConnectionException(string sMessage, Exception inner)
            : base(sMessage, inner)
        {

        }

        public LostConnectionException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
