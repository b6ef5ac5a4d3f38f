/*
 * Wraps an underlying exception as a CATALOGQL_ERROR service exception, keeping the original as
 * its inner exception.
 */
using System;
using PrireNor.UI.WFBase;

namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    public class CatalogQLException : JSONException
    {
        public CatalogQLException(string message, Exception innerException):base(message, "CATALOGQL_ERROR", innerException){}
    } // class CatalogQLException
}
