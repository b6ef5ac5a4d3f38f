/*
 * Defines two exceptions that derive from JSONException and have the same shape: a flag for
 * federated authentication and a federation logout URL. Both pass the caller's message to the base
 * class along with a fixed inner exception whose message is AUTHENTICATION_ERROR.
 */
using System;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.Authentication.ExceptionManagement
{
    /// <summary>
    /// Exception class for private reasons
    /// </summary>
    public class AuthenticationException : JSONException
    {
        public Boolean IsFederationAuthentication { get; set; }

        public String FederationLogOutUrl { get; set; }

        public AuthenticationException(String message)
            : base(message, new Exception("AUTHENTICATION_ERROR"))
        {
            // Every new instance starts with this flag set to true, and it stays true unless a
            // caller sets it to false.
            this.IsFederationAuthentication = true;
        }
    }

    /// <summary>
    /// Exception class for private reasons
    /// </summary>
    public class UIAuthenticationException : JSONException
    {
        public Boolean IsFederationAuthentication { get; set; }

        public String FederationLogOutUrl { get; set; }

        public UIAuthenticationException(String message)
            : base(message, new Exception("AUTHENTICATION_ERROR"))
        {
            // Same default as AuthenticationException: the federation flag is true until a caller
            // changes it.
            this.IsFederationAuthentication = true;
        }
    }

}
