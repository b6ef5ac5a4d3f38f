/*
 * An exception whose parameterless constructor takes its message from the Messages.LicenseExpired
 * resource; the other takes a custom message.
 */
using System;
using Prirenor.Catalog.Resources;

namespace Prirenor.Catalog.Exceptions.HttpExceptions
{
    public class LicenseExpiredException : Exception
    {
        public LicenseExpiredException() : base(Messages.LicenseExpired)
        {
        }

        public LicenseExpiredException(string message) : base(message)
        {
        }
    }
}
