/*
 * Reports Visio-related failures as an exception that carries a VisioExceptionType and an optional
 * object of extra information. Its message is not stored but is looked up on each read in the
 * Visio message resources, using the enum member's name as the key.
 */
using System;
using System.Security.Permissions;

namespace PrireNor.PM.BusinessLogic.Visio
{
    [Serializable]
    public class VisioException : Exception
    {
        #region Variables

        private VisioExceptionType exceptionType;
        private object aditionalInformation;

        #endregion

        #region Properties

        public VisioExceptionType ExceptionType
        {
            get { return exceptionType; }
            set { exceptionType = value; }
        }
        public object AditionalInformation
        {
            get { return aditionalInformation; }
            set { aditionalInformation = value; }
        }
        public override string Message
        {
            get
            {
                // Ignores any base message text. If the resources hold no entry named after the
                // enum value, ResourceManager.GetString returns null, and so does Message.
                return Resources.Visio.Messages.ResourceManager.GetString(exceptionType.ToString());
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves exceptionType at the enum's default value, so Message looks up that value's name.
        /// </summary>
        public VisioException()
        {
        }

        public VisioException(VisioExceptionType exceptionType)
        {
            this.exceptionType = exceptionType;
        }

        public VisioException(VisioExceptionType exceptionType, object aditionalInformation)
        {
            this.exceptionType = exceptionType;
            this.aditionalInformation = aditionalInformation;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> 
        /// with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        /// <filterpriority>2</filterpriority>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Only the base Exception data is written, so exceptionType and aditionalInformation
            // are not added to the SerializationInfo.
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
