using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
    /// <summary>
    /// This exception will be thrown when the content manager refuse the operation
    /// </summary>
	public class RefusedOperationException : ECMException
	{
        /// <summary>
        /// Identifier of the content the store refused to act on. It is kept as given, null
        /// included.
        /// </summary>
        private string _ecmId;
        /// <summary>
        /// Name of the refused operation, such as an update or delete, as passed in by the caller.
        /// </summary>
        private string _operation;

        /// <summary>
        /// Constructor for the specific exception that a specified content cannot be updated or deleted
        /// </summary>
        /// <param name="Configuration">Content manager configuration</param>
        /// <param name="ecmId">Content ID</param>
        /// <param name="operation">Operation</param>
        public RefusedOperationException(CECMConfiguration Configuration, string ecmId, string operation)
            : base(Configuration)
        {
            // As in ECMException, this constructor sets no error id or message; only the
            // configuration, id and operation are stored.
            this._ecmId = ecmId;
            this._operation = operation;
        }
        /// <summary>
        /// Constructor for the specific exception that a specified content cannot be updated or deleted
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Configuration">Content manager configuration</param>
        /// <param name="ecmId">ECM Id</param>
        /// <param name="operation">Operation</param>
        public RefusedOperationException(BaseApplicationException.ENumberError idError,
            string Message, CECMConfiguration Configuration, string ecmId, string operation)
            : base(idError, Message, Configuration)
        {
            this._ecmId = ecmId;
            this._operation = operation;
        }
        /// <summary>
        /// Constructor for the specific exception that a specified content cannot be updated or deleted
        /// </summary>
        /// <param name="idError">Error Id</param>
        /// <param name="Message">Error message</param>
        /// <param name="Inner">Exception iner</param>
        /// <param name="Configuration">Content manager configuration</param>
        /// <param name="ecmId">ECM Id</param>
        /// <param name="operation">Operation</param>
        public RefusedOperationException(BaseApplicationException.ENumberError idError,
            string Message, Exception Inner, CECMConfiguration Configuration, string ecmId, string operation)
            : base(idError, Message, Inner, Configuration)
        {
            this._ecmId = ecmId;
            this._operation = operation;
        }

        /// <summary>
        /// Constructor for the specific exception that a specified content cannot be updated or deleted
        /// </summary>
        /// <param name="Info">Serialization object</param>
        /// <param name="Context">Serialization context</param>
        /// <param name="Configuration">Content manager configuration</param>
        /// <param name="ecmId">Content ID</param>
        /// <param name="operation">Operation</param>
        protected RefusedOperationException(SerializationInfo Info, StreamingContext Context,
            CECMConfiguration Configuration, string ecmId, string operation)
            : base(Info, Context, Configuration)
        {
            this._ecmId = ecmId;
            this._operation = operation;
        }
	}
}
