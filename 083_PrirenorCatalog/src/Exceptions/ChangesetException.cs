/*
 * An exception that carries a ChangesetExceptionType category with its message; the inner
 * exception is optional and defaults to null.
 */
using System;

namespace Prirenor.Catalog.Exceptions
{
    public class ChangesetException : Exception
    {
        public readonly ChangesetExceptionType ChangesetExceptionType;

        public ChangesetException(ChangesetExceptionType changesetExceptionType, string message, Exception ex = null) : base(message, ex)
        {
            ChangesetExceptionType = changesetExceptionType;
        }
    }
}
