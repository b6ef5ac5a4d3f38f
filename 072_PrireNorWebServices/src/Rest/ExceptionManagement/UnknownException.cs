/*
 * Wraps an unexpected exception under the UNKNOWN_ERROR code, preserving it as the inner
 * exception.
 */
using System;
using PrireNor.UI.WFBase;

namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class UnknownException : JSONException
    {
        public UnknownException(string message, Exception innerException) : base(message, "UNKNOWN_ERROR", innerException){ }
    } // class UnknownException
}
