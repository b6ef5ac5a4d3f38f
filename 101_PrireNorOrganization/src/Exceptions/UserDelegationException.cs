/*
 * Declares a distinct exception type whose three constructors only forward to Exception, so
 * callers can catch this failure apart from other errors.
 */
using System;

namespace PrireNor.Organization.Exceptions
{
    public class UserDelegationException : Exception
    {
        public UserDelegationException()
        {
           
        }

        public UserDelegationException(string message) : base(message)
        {

        }

        public UserDelegationException(string message, Exception ex) : base(message, ex)
        {

        }
    }

}
