/*
 * Holds an immutable notification request that can only be built through Define, which checks the
 * input and returns a Result instead of throwing.
 */
using System;
using CSharpFunctionalExtensions;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Models
{
    /// <summary>A push notification for the devices a tag expression selects.</summary>
    public class RequestNotification
    {
        private RequestNotification(string alertMessage, string payload, Guid id, string tagExpression)
        {
            AlertMessage = alertMessage;
            Payload = payload;
            Id = id;
            TagExpression = tagExpression;
        }

        public string AlertMessage { get; private set; }

        public string Payload { get; private set; }

        public Guid Id { get; private set; }

        public string TagExpression { get; private set; }

        /// <summary>
        /// Alert message and tag expression must hold non-whitespace text and are checked in that
        /// order, so with both blank the error names the alert message. Payload and id pass
        /// unchecked.
        /// </summary>
        public static Result<RequestNotification> Define(string alertMessage, string payload, Guid id, string tagExpression)
        {
            if (string.IsNullOrWhiteSpace(alertMessage))
            {
                return Result.Failure<RequestNotification>("The alert message is required.");
            }

            if (string.IsNullOrWhiteSpace(tagExpression))
            {
                return Result.Failure<RequestNotification>("The tag expression is required.");
            }

            return Result.Success(new RequestNotification(alertMessage, payload, id, tagExpression));
        }
    }
}
