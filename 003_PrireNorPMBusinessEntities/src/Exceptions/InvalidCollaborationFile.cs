/*
 * Declares a serializable ApplicationException subtype whose four constructors each pass their
 * arguments straight to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.PM.BusinessEntities.Exceptions
{
    [Serializable]
    public class InvalidCollaborationFile : ApplicationException
    {
        public InvalidCollaborationFile()
        {
        }

        public InvalidCollaborationFile(string message) : base(message)
        {
        }

        public InvalidCollaborationFile(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds an instance from serialized data, which the Serializable attribute needs for
        /// the exception to be serialized and restored.
        /// </summary>
        public InvalidCollaborationFile(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
