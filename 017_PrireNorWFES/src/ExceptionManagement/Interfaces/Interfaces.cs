/*
 * Declares the exception types raised around XML browsing, entity and XPath mapping, response
 * checks, and outbound SAP and web service calls. Each class only forwards its error number,
 * message and inner exception to BaseApplicationException and then sets Prefix, so callers tell
 * failures apart by catching the class and reading the prefix and error number. Every constructor
 * here assigns Prefix in its body, which runs after the base constructor, so that value replaces
 * any the base set, also when an instance is deserialized.
 */
using System;
using System.Runtime.Serialization;

using PrireNor.Defs;

namespace PrireNor.WFES.ExceptionManagement.Interfaces
{    
    /// <summary>
    /// Declared internal, unlike the other classes here, so outside its assembly it is normally
    /// caught only as BaseApplicationException or a broader type.
    /// </summary>
    [Serializable]
    internal class BrowseXmlException : BaseApplicationException
    {
        // Constructors
        public BrowseXmlException()
        {
            Prefix = EPrefix.WFES;
        }

        public BrowseXmlException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix=EPrefix.WFES;
        }

        public BrowseXmlException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix=EPrefix.WFES;
        }

        /// <summary>
        /// Runs when a serialized instance is rebuilt; the body still sets Prefix to WFES after the
        /// base call.
        /// </summary>
        protected BrowseXmlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix=EPrefix.WFES;
        }
    }

    /// <summary>
    /// Same constructor set and WFES prefix as the class above; only the type differs, which is
    /// what a catch clause selects on.
    /// </summary>
    [Serializable]
    public class EntityFromXPathException : BaseApplicationException
    {
        // Constructors
        public EntityFromXPathException()
        {
            Prefix = EPrefix.WFES;
        }

        public EntityFromXPathException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public EntityFromXPathException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected EntityFromXPathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class EntityToXmlException : BaseApplicationException
    {
        // Constructors
        public EntityToXmlException()
        {
            Prefix = EPrefix.WFES;
        }

        public EntityToXmlException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public EntityToXmlException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected EntityToXmlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Has no parameterless or inner-exception constructor, so every instance built in code carries
    /// an explicit error number and message and cannot wrap a cause.
    /// </summary>
    [Serializable]
    public class InterfaceParamException : BaseApplicationException
    {
        // Constructors
        public InterfaceParamException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        /// <summary>
        /// This serialization constructor is public, so ordinary code can call it as well as the
        /// formatter.
        /// </summary>
        public InterfaceParamException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Neither this class nor ResponseValidationException below adds fields; which one is thrown is
    /// the only thing that separates the two cases.
    /// </summary>
    [Serializable]
    public class ResponseErrorException : BaseApplicationException
    {
        // Constructors
        public ResponseErrorException()
        {
            Prefix = EPrefix.WFES;
        }

        public ResponseErrorException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public ResponseErrorException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected ResponseErrorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class ResponseValidationException : BaseApplicationException
    {
        // Constructors
        public ResponseValidationException()
        {
            Prefix = EPrefix.WFES;
        }

        public ResponseValidationException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public ResponseValidationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected ResponseValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    /// <summary>
    /// Unlike the WFES types, this class and SapSystemException set Prefix to Interop in every
    /// constructor, so handlers that group by prefix put SAP failures with interop errors.
    /// </summary>
    [Serializable]
    public class SapInvocationException : BaseApplicationException
    {
        // Constructors
        public SapInvocationException()
        {
            Prefix = EPrefix.Interop;
        }

        public SapInvocationException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.Interop;
        }

        /// <summary>
        /// Pass the caught client exception as inner so its chain stays reachable, for example
        /// through ExceptionHelper.getInnerExceptions.
        /// </summary>
        public SapInvocationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Interop;
        }

        protected SapInvocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Interop;
        }
    }

    [Serializable]
    public class SapSystemException : BaseApplicationException
    {
        // Constructors
        public SapSystemException()
        {
            Prefix = EPrefix.Interop;
        }

        public SapSystemException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.Interop;
        }

        public SapSystemException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.Interop;
        }

        protected SapSystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Interop;
        }
    }

    /// <summary>
    /// Keeps the WFES prefix although it also covers an outbound call, so the prefix alone does not
    /// separate it from the XML exceptions here.
    /// </summary>
    [Serializable]
    public class WebServiceInvocationException : BaseApplicationException
    {
        // Constructors
        public WebServiceInvocationException()
        {
            Prefix = EPrefix.WFES;
        }

        public WebServiceInvocationException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public WebServiceInvocationException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected WebServiceInvocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }

    [Serializable]
    public class XmlDataException : BaseApplicationException
    {
        // Constructors
        public XmlDataException()
        {
            Prefix = EPrefix.WFES;
        }

        public XmlDataException(ENumberError idError, string message)
            : base(idError, message)
        {
            Prefix = EPrefix.WFES;
        }

        public XmlDataException(ENumberError idError, string message, Exception inner)
            : base(idError, message, inner)
        {
            Prefix = EPrefix.WFES;
        }

        protected XmlDataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.WFES;
        }
    }
}
