/*
 * Routes TreatableException instances to static event subscribers according to ErrorType flags.
 * The Log flag raises ExceptionLogged, the Message flag raises ExceptionContainsMessageForUser,
 * and both are raised when both flags are set. Any other exception type is thrown again to the
 * caller.
 */
using System;

namespace PrireNor.Commons.Exceptions
{
    public static class PolicyException
    {
        public static event PolicyEventHandler ExceptionLogged;
        public static event PolicyEventHandler ExceptionContainsMessageForUser;

        public static void TreatException(Exception exception) {
            TreatableException tException = null;

            if (exception is TreatableException) {
                tException = (TreatableException)exception;

            } else {
                throw exception;
            }

            // The count goes up before the events fire, so handlers see the updated value; on
            // first treatment it reads 1.
            tException.CountTreated = tException.CountTreated + 1;

            if (ErrorIsOperation(tException.ErrorType, ErrorType.Log)) {
                OnExceptionLogged(tException);
            }

            if (ErrorIsOperation(tException.ErrorType, ErrorType.Message)) {
                OnExceptionContainsMessageForUser(tException);
            }
        }

        private static bool ErrorIsOperation(ErrorType errorType, ErrorType errorCodeOperation) {
            // True only when every bit of errorCodeOperation is set in errorType. For example,
            // Log|Message passes both checks, while Log alone passes only the Log check.
            return (errorType & errorCodeOperation) == errorCodeOperation;
        }

        private static void OnExceptionLogged(TreatableException treatableException) {
            // With no subscribers, the exception is counted but nothing else happens.
            if (ExceptionLogged != null) {
                ExceptionLogged(treatableException);
            }
        }

        private static void OnExceptionContainsMessageForUser(TreatableException treatableException) {
            if (ExceptionContainsMessageForUser != null) {
                ExceptionContainsMessageForUser(treatableException);
            }
        }

        #region Nested type: PolicyEventHandler

        public delegate void PolicyEventHandler(TreatableException exception);

        #endregion

    }
}
