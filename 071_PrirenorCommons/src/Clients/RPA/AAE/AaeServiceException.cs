/*
 * Exception carrying the HTTP status of a failed call; the status defaults to OK when none is
 * given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace Prirenor.Commons.Clients.RPA.AAE
{
    [ExcludeFromCodeCoverage]
    public class AaeServiceException : Exception
    {
        public HttpStatusCode Status { get; }

        public AaeServiceException(string message, HttpStatusCode status = HttpStatusCode.OK)
            : base(message)
        {
            Status = status;
        }
    }
}
