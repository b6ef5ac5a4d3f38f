using System;

namespace PrireNor.Web.Services
{
    /// <summary>
    /// Represents Errors That Occur While Processing Web Service Requests.
    /// </summary>
    public class InvalidWebServiceRequest : Exception{
        /// <summary>
        ///  Constructs a new InvalidWebServiceRequest.
        /// </summary>
        public InvalidWebServiceRequest(string info) : base(info) { 
        }

        /// <summary>
        /// Constructs a new InvalidWebServiceRequest.
        /// </summary>
        public InvalidWebServiceRequest(string info, System.Exception innerException) : base(info, innerException) { 
        }
    }
}
