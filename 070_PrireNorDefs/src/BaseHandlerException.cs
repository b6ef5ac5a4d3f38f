using System;
namespace PrireNor.Defs
{
    /// <summary>
    /// Excepción que será lanzada desde los handles para retornar el código de estado correcto
    /// </summary>
    public class BaseHandlerException : BaseException
    {
        /// <summary>
        /// Defaults to 200 "OK"; both constructors overwrite these defaults.
        /// </summary>
        int _statusCode = 200;
        /// <summary>
        /// Status code para la respuesta http
        /// </summary>
        public int StatusCode
        {
            get { return this._statusCode; }
            set { this._statusCode = value; }
        }

        string _statusDescription = "OK";
        /// <summary>
        /// Descripción del estado code para la respuesta http
        /// </summary>
        public string StatusDescription
        {
            get { return this._statusDescription; }
            set { this._statusDescription = value; }
        }

        /// <summary>
        /// This constructor calls the parameterless base, so codError stays 0 and the message is
        /// the framework default rather than statusDescription.
        /// </summary>
        public BaseHandlerException(int statusCode, string statusDescription)
        {
            this._statusCode = statusCode;
            this._statusDescription = statusDescription;
        }

        /// <summary>
        /// Always tags the exception with error e764 and uses statusDescription as the message.
        /// </summary>
        public BaseHandlerException(int statusCode, string statusDescription, Exception innerException)
            : base(BaseApplicationException.ENumberError.e764, statusDescription, innerException)
        {
            this._statusCode = statusCode;
            this._statusDescription = statusDescription;
        }
    }
}
