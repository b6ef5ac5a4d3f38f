/*
 * A general SAML2 failure; its description is the given message or the inner exception's message.
 */
using System;

namespace PrireNor.Saml2.Exceptions
{
    public class Saml2GenericException : Saml2Exception
    {
        /// <summary>
        /// The default empty message gets GenericError's fixed description.
        /// </summary>
        public Saml2GenericException(string message = "") : base(_errors.GenericError(message))
        {
        }

        /// <summary>
        /// The inner exception's message becomes the description.
        /// </summary>
        public Saml2GenericException(Exception innerException) : base(_errors.GenericError(innerException.Message), innerException)
        {
        }
    }
}
