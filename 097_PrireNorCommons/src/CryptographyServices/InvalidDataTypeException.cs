/*
 * Exception type with no message or data of its own.
 */
using System;

namespace PrireNor.Commons.CryptographyServices
{
    class InvalidDataTypeException : Exception
    {
        public InvalidDataTypeException()
        {
        }
    }
}
