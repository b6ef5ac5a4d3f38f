/*
 * Returns a fixed message for any ArgumentException, subclasses included, and the JSON-encoded
 * exception message for all other exceptions.
 */
using System;

namespace PrireNor.Defs.Extensions
{
    public static class ExceptionExtensions
    {
        public static string GetMessageEncodedJson(this Exception ex)
        {
            return ex is ArgumentException ? 
                    "Invalid request arguments."
                    : UtilServer.JSONEncode(ex.Message);
        }
    }
}
