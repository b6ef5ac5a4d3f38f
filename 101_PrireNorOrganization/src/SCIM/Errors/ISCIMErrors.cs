using PrireNor.Organization.SCIM.Schema;

namespace PrireNor.Organization.SCIM.Errors
{
    /// <summary>
    /// Builds SCIM error responses. Errors with fixed text are properties; errors that need details
    /// take them as arguments.
    /// </summary>
    public interface ISCIMErrors
    {
        /// <summary>
        /// Method for known error message of HTTP Using Cache
        /// </summary>
        SCIMErrorResponse Error307 { get; }

        /// <summary>
        /// Method for known error message of HTTP Permanent Redirect
        /// </summary>
        SCIMErrorResponse Error308 { get; }

        /// <summary>
        /// Method for known error message of HTTP Unauthorized
        /// </summary>
        SCIMErrorResponse Error401 { get; }

        /// <summary>
        /// Method for known error message of HTTP Forbidden
        /// </summary>
        SCIMErrorResponse Error403 { get; }

        /// <summary>
        /// Method for known error message of 404 Not Found
        /// </summary>
        SCIMErrorResponse Error404(string resource);

        /// <summary>
        /// Conflict; the message describes the clash.
        /// </summary>
        SCIMErrorResponse Error409(string message);

        /// <summary>
        /// Precondition Failed.
        /// </summary>
        SCIMErrorResponse Error412 { get; }

        /// <summary>
        /// Payload Too Large; reports the maximum number of operations and the maximum payload
        /// size.
        /// </summary>
        SCIMErrorResponse Error413(string maxOperations, string maxPayloadSize);

        /// <summary>
        /// Internal server error with the message given.
        /// </summary>
        SCIMErrorResponse Error500(string errorMessage);

        /// <summary>
        /// Bad Request with the message given.
        /// </summary>
        SCIMErrorResponse Error400(string errorMessage);

        /// <summary>
        /// Not Implemented.
        /// </summary>
        SCIMErrorResponse Error501 { get; }

        /// <summary>
        /// The message defaults to an empty string.
        /// </summary>
        SCIMErrorResponse InvalidFilter(string message = "");

        /// <summary>
        /// Reports the maximum number of results allowed.
        /// </summary>
        SCIMErrorResponse TooMany(int maxAllowed);

        /// <summary>
        /// A unique value is already taken.
        /// </summary>
        SCIMErrorResponse Uniqueness { get; }

        /// <summary>
        /// An attribute that cannot be changed was modified.
        /// </summary>
        SCIMErrorResponse Mutability { get; }

        /// <summary>
        /// The message defaults to an empty string.
        /// </summary>
        SCIMErrorResponse InvalidSyntax(string message = "");

        /// <summary>
        /// The message defaults to an empty string.
        /// </summary>
        SCIMErrorResponse InvalidPath(string message = "");

        /// <summary>
        /// A patch path matched no target.
        /// </summary>
        SCIMErrorResponse NoTarget { get; }

        /// <summary>
        /// The message defaults to an empty string.
        /// </summary>
        SCIMErrorResponse InvalidValue(string message = "");

        /// <summary>
        /// Reports a version mismatch.
        /// </summary>
        SCIMErrorResponse InvalidVers { get; }

        /// <summary>
        /// Reports that sensitive data was sent in the request.
        /// </summary>
        SCIMErrorResponse Sensitive { get; }

        /// <summary>
        /// Too Many Requests.
        /// </summary>
        SCIMErrorResponse Error429 { get; }

        /// <summary>
        /// Names the attribute and the maximum size it exceeded.
        /// </summary>
        SCIMErrorResponse AttributeExceedsTheMaximumSize(string attributeWithError, int maxSizeError);
    }
}
