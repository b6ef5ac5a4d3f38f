/*
 * Exception subclass whose single constructor passes a message and an inner exception straight to
 * Exception.
 */
using System;

namespace PrireNor.Render.JQuery.Validations.JsonParser
{
    public class XpathException : Exception
    {
        public XpathException(String message, Exception e)
            : base(message, e)
        {
        }
    }
}
