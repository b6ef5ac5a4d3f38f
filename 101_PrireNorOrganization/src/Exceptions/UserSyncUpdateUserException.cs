/*
 * Declares its own exception type, with the three usual constructors forwarding to Exception, so
 * this failure can be caught separately from other errors.
 */
using System;

namespace PrireNor.Organization.Exceptions
{
    public class UserSyncUpdateUserException : Exception
    {
        public UserSyncUpdateUserException()
        {

        }

        public UserSyncUpdateUserException(string message) : base(message)
        {

        }

        public UserSyncUpdateUserException(string message, Exception ex) : base(message, ex)
        {

        }
    }
}
