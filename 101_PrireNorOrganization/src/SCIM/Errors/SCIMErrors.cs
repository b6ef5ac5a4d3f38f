/*
 * Builds the SCIM error bodies the service returns. Each property or method returns a newly made
 * SCIMErrorResponse with the SCIM error schema URN, a fixed detail sentence (sometimes extended
 * with caller text), an HTTP status and a scimType. Status-only errors use scimType "none", while
 * the 400 detail kinds use their own keyword. Because every call makes a new object, a caller may
 * change the result without affecting later calls.
 */
using System.Collections.Generic;
using System.Net;

namespace PrireNor.Organization.SCIM.Errors
{
    public class SCIMErrors : ISCIMErrors
    {
        /// <summary>
        /// Temporary redirect: the detail tells the client to retry at the given location but to
        /// keep using the original request URI.
        /// </summary>
        public SCIMErrorResponse Error307
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The client is directed to repeat the same HTTP request at the location identified.  The client SHOULD NOT use the location provided in the response as a permanent reference to the resource and SHOULD continue to use the original request URI",
                    HttpStatus = HttpStatusCode.TemporaryRedirect,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// The permanent counterpart of Error307. The status is cast from 308 and still serializes
        /// as "308" through SCIMErrorResponse.Status.
        /// </summary>
        public SCIMErrorResponse Error308
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The client is directed to repeat the same HTTP request at the location identified.  The client SHOULD use the location provided in the response as the permanent reference to the resource",
                    HttpStatus = (HttpStatusCode)308,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// Unauthorized, for an authorization header that is missing or invalid; the text is fixed
        /// and takes no caller input.
        /// </summary>
        public SCIMErrorResponse Error401
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "Authorization failure. The authorization header is invalid or missing.",
                    HttpStatus = HttpStatusCode.Unauthorized,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// Forbidden, for an operation the supplied authorization does not permit, as distinct from
        /// Error401's bad or missing header.
        /// </summary>
        public SCIMErrorResponse Error403
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "Operation is not permitted based on the supplied authorization.",
                    HttpStatus = HttpStatusCode.Forbidden,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// Not Found. The resource text is placed into the sentence as given, so "User 42" gives
        /// "Specified resource User 42 or endpoint does not exist." A null resource concatenates as
        /// empty text.
        /// </summary>
        public SCIMErrorResponse Error404(string resource)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "Specified resource " + resource + " or endpoint does not exist.",
                HttpStatus = HttpStatusCode.NotFound,
                ScimType = "none"
            };
        }

        /// <summary>
        /// Conflict, for a duplicate create. The caller's message follows the fixed sentence, so a
        /// null message leaves only the fixed sentence and its trailing space.
        /// </summary>
        public SCIMErrorResponse Error409(string message)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "Service provider refused to create a new, duplicate resource. " + message,
                HttpStatus = HttpStatusCode.Conflict,
                ScimType = "none"
            };
        }

        /// <summary>
        /// Precondition Failed, for an update rejected because the resource changed on the server.
        /// </summary>
        public SCIMErrorResponse Error412
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "Failed to update. Resource has changed on the server.",
                    HttpStatus = HttpStatusCode.PreconditionFailed,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// Payload Too Large. Both limits go unquoted into a JSON-looking detail string, so "10"
        /// and "1048576" give {"maxOperations": 10,"maxPayloadSize": 1048576}. Only numeric text
        /// yields JSON numbers. The object is filled by separate assignments, which has the same
        /// result as an initializer.
        /// </summary>
        public SCIMErrorResponse Error413(string maxOperations, string maxPayloadSize)
        {
            var errorResponse = new SCIMErrorResponse();
            errorResponse.Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" };
            errorResponse.Detail = "{\"maxOperations\": " + maxOperations + ",\"maxPayloadSize\": " + maxPayloadSize + "}";
            errorResponse.HttpStatus = HttpStatusCode.RequestEntityTooLarge;
            errorResponse.ScimType = "none";

            return errorResponse;
        }

        /// <summary>
        /// Internal Server Error, with the caller's message appended after "An internal error. ".
        /// </summary>
        public SCIMErrorResponse Error500(string errorMessage)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "An internal error. " + errorMessage,
                HttpStatus = HttpStatusCode.InternalServerError,
                ScimType = "none"
            };
        }

        /// <summary>
        /// Generic Bad Request with scimType "none", for 400 errors that fit none of the keyword
        /// kinds below.
        /// </summary>
        public SCIMErrorResponse Error400(string errorMessage)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "Bad request: " + errorMessage,
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "none"
            };
        }

        /// <summary>
        /// Not Implemented, for an operation the service does not support.
        /// </summary>
        public SCIMErrorResponse Error501
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "Service provider does not support the request operation, e.g., PATCH.",
                    HttpStatus = HttpStatusCode.NotImplemented,
                    ScimType = "none"
                };
            }
        }

        /// <summary>
        /// 400 "InvalidFilter". With the default empty message, the detail ends in "Detail: " with
        /// nothing after it.
        /// </summary>
        public SCIMErrorResponse InvalidFilter(string message = "")
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "The specified filter syntax was invalid, or the specified attribute and filter comparison combination is not supported. Detail: " + message,
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "InvalidFilter"
            };
        }

        /// <summary>
        /// 400 "InvalidPath". The path is wrapped in double quotes in the detail, so name.foo gives
        /// The "name.foo" attribute was invalid or malformed.
        /// </summary>
        public SCIMErrorResponse InvalidPath(string path)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "The \"" + path + "\" attribute was invalid or malformed (see Figure 7 of [RFC7644]).",
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "InvalidPath"
            };
        }

        /// <summary>
        /// 400 "InvalidSyntax", for a body that is malformed or breaks the request schema. The
        /// message is appended after a space.
        /// </summary>
        public SCIMErrorResponse InvalidSyntax(string message = "")
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "The request body message structure was invalid or did not conform to the request schema. " + message,
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "InvalidSyntax"
            };
        }

        /// <summary>
        /// 400 "InvalidValue", for a missing required value or one whose type does not fit the
        /// attribute or schema.
        /// </summary>
        public SCIMErrorResponse InvalidValue(string message = "")
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = "A required value was missing, or the value specified was not compatible with the operation or attribute type (see Section 2.2 of [RFC7643]), or resource schema (see Section 4 of [RFC7643]). " + message,
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "InvalidValue"
            };
        }

        /// <summary>
        /// 400 "InvalidVers", for an unsupported SCIM protocol version; it takes no caller input.
        /// </summary>
        public SCIMErrorResponse InvalidVers
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The specified SCIM protocol version is not supported (see Section 3.13 of [RDC7644]).",
                    HttpStatus = HttpStatusCode.BadRequest,
                    ScimType = "InvalidVers"
                };
            }
        }

        /// <summary>
        /// 400 "Mutability", for a change that the target attribute's mutability or current state
        /// forbids.
        /// </summary>
        public SCIMErrorResponse Mutability
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The attempted modification is not compatible with the target attribute's mutability or current state (e.g., modification of an \"immutable\" attribute with an existing value).",
                    HttpStatus = HttpStatusCode.BadRequest,
                    ScimType = "Mutability"
                };
            }
        }

        /// <summary>
        /// 400 "NoTarget", for a path, such as one holding a filter, that matches nothing to
        /// operate on.
        /// </summary>
        public SCIMErrorResponse NoTarget
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The specified \"path\" did not yield an attribute or attribute value that could be operated on.  This occurs when the specified \"path\" value contains a filter that yields no match.",
                    HttpStatus = HttpStatusCode.BadRequest,
                    ScimType = "NoTarget"
                };
            }
        }

        /// <summary>
        /// 400 "TooMany". maxAllowed is interpolated into the detail, so 100 gives "maximum 100
        /// resources are returned", and the text points clients to the count query attribute.
        /// </summary>
        public SCIMErrorResponse TooMany(int maxAllowed)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = $"The specified filter yields many more results than the server is willing to calculate or process. Currently, maximum {maxAllowed} resources are returned and the requested filter exceeds the maximum allowed, please use the attribute count in the query to return the number of resources allowed.",
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "TooMany"
            };
        }

        /// <summary>
        /// 400 "Uniqueness", for an attribute value that is already used or reserved.
        /// </summary>
        public SCIMErrorResponse Uniqueness
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "One or more of the attribute values are already in use or are reserved.",
                    HttpStatus = HttpStatusCode.BadRequest,
                    ScimType = "Uniqueness"
                };
            }
        }

        /// <summary>
        /// 400 "Sensitive", for personal data passed in a request URI.
        /// </summary>
        public SCIMErrorResponse Sensitive
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "The specified request cannot be completed, due to the passing of sensitive (e.g., personal) information in a request URI.  For example, personal information SHALL NOT be transmitted over request URIs.  See Section 7.5.2.",
                    HttpStatus = HttpStatusCode.BadRequest,
                    ScimType = "Sensitive"
                };
            }
        }

        /// <summary>
        /// Status 429 is cast from its number, with the custom scimType
        /// "OverlappingAndThrottlingRequests". The detail tells clients to wait 60 seconds before
        /// retrying PATCH for the same user.
        /// </summary>
        public SCIMErrorResponse Error429
        {
            get
            {
                return new SCIMErrorResponse()
                {
                    Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                    Detail = "Too many simultaneous PATCH requests or too many PATCH requests in a short time interval for the same user, please wait 60 seconds to try again.",
                    HttpStatus = (HttpStatusCode)429,
                    ScimType = "OverlappingAndThrottlingRequests"
                };
            }
        }

        /// <summary>
        /// 400 with the custom scimType "AttributeExceedsTheMaximumSize". For example, ("userName",
        /// 256) gives "The value of the userName attribute exceeds ... its maximum value must be
        /// 256 characters".
        /// </summary>
        public SCIMErrorResponse AttributeExceedsTheMaximumSize(string attributeWithError, int maxSizeError)
        {
            return new SCIMErrorResponse()
            {
                Schemas = new List<string>() { "urn:ietf:params:scim:api:messages:2.0:Error" },
                Detail = $"The value of the {attributeWithError} attribute exceeds the maximum size allowed for this column in the database, its maximum value must be {maxSizeError} characters",
                HttpStatus = HttpStatusCode.BadRequest,
                ScimType = "AttributeExceedsTheMaximumSize"
            };
        }
    }
}
