namespace PrireNor.Interop.InterfaceConnectors.Model
{
    using System;

    /// <summary>
    /// This exception is used when http status code is 401 after Authentication
    /// </summary>
    public class ReturnCodeHttp401Exception : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReturnCodeHttp401Exception" /> class.
        /// </summary>
        /// <param name="connectorName">Name of the connector.</param>
        public ReturnCodeHttp401Exception(string connectorName)
            : base(connectorName)
        {
        }
    }
}
