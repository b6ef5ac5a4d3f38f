using System;
using System.Runtime.Serialization;

namespace PrireNor.Organization.ExceptionManagement.DA
{
	/// <summary>
	/// Exception raised by the data access layer.
	/// </summary>
	[Serializable]
    public class DataAccessException : PrireNor.Defs.BaseApplicationException
    {
		/// <summary>
		/// create default member for class
		/// </summary>
        public DataAccessException()
        {
            this.Prefix = EPrefix.Organization;
        }

		/// <summary>
		/// constructor for this class
		/// </summary>
        public DataAccessException(ENumberError idError, string message)
            : base(idError, message)
        {
            this.Prefix = EPrefix.Organization;
        }

		/// <summary>
		/// constructor for this class
		/// </summary>
        public DataAccessException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            this.Prefix = EPrefix.Organization;
        }

		/// <summary>
		/// constructor for this class
		/// </summary>
        protected DataAccessException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // Prefix is set again after the base restores the serialized state, so a deserialized
            // instance always carries DataAccessError, whatever value was stored.
            this.Prefix = EPrefix.Organization;
        }
    }
}
