/*
 * Errors raised while matching a request url to a handler and binding its parameters or result.
 * Each type derives from oDataRoutingException, which extends System.Web's HttpException and so
 * carries an HTTP status code fixed by the subclass. The codes are 404 when no route matches, 405
 * for an unsupported verb, and 400 for problems in the url, querystring or body. The code is 500
 * where the handler's signature, its return value or the metadata does not fit. Callers pass only
 * the names and values to quote, and the constructor supplies the text and the code.
 */
using System.Net.Http;
using System.Web;


namespace Prirenor.oData.Core.Exceptions
{
    /// <summary>
    /// Both constructors pass the status code straight to HttpException, so each subclass alone
    /// decides which code the response carries.
    /// </summary>
    public class oDataRoutingException : HttpException
    {
        public oDataRoutingException(int httpCode, string message) : base(httpCode, message)
        {
        }

        public oDataRoutingException(int httpCode, string message, System.Exception inner) : base(httpCode, message, inner)
        {
        }
    }

    public class oDataRouteNotFoundException : oDataRoutingException
    {
        public oDataRouteNotFoundException(string url) : base(404, "Route not found for url '" + url + "'")
        {

        }
    }

    public class oDataRouteMismatchException : oDataRoutingException
    {
        public oDataRouteMismatchException(string url) : base(400, "The parameters for the url '" + url + "' and the implemented method don't match")
        {
        }
    }
    public class oDataRouteParameterCastException : oDataRoutingException
    {
        public oDataRouteParameterCastException(string parameter, string url, string targetType) : base(400, "Cannot cast parameter '" + parameter + "' in url '" + url + "' to '" + targetType + "' type")
        {
        }
    }

    public class oDataRouteContractViolationException : oDataRoutingException
    {

        /// <summary>
        /// Uses 500 because the handler's response broke the declared type, not the request: a
        /// property outside that type was returned.
        /// </summary>
        public oDataRouteContractViolationException(string property, string url, string type) : base(500, "Property '" + property + "' not valid in url '" + url + "', response must be of type: '" + type + "'")
        {
        }

        /// <summary>
        /// The four-argument overload covers a simple return value that cannot be converted. It
        /// names the value, the type it was being converted to, and the declared type.
        /// </summary>
        public oDataRouteContractViolationException(string value, string castingTo, string url, string type) : base(500, "Cannot convert simple return value '" + value + "' into '" + castingTo + "'; in url '" + url + "', value must be of type: '" + type + "'")
        {
        }
    }

    public class oDataRouteMetadataNotFoundException : oDataRoutingException
    {
        /// <summary>
        /// MetadataModel.GetTarget raises this with the url and the segment name stripped of any
        /// parenthesised part, when the metadata has no such property.
        /// </summary>
        public oDataRouteMetadataNotFoundException(string url, string property) : base(500, "Property '" + property + "' not found in metadata when trying to process url '" + url + "'")
        {
        }
    }

    public class oDataRouteInvalidJsonInBodyException : oDataRoutingException
    {
        /// <summary>
        /// Takes no arguments, so one message covers both a missing body and a body that is not
        /// valid JSON.
        /// </summary>
        public oDataRouteInvalidJsonInBodyException() : base(400, "The json content in the body of the request is invalid or null, and a POST requires a BODY, please check it")
        {
        }
    }

    public class oDataRouteInvalidJsonInQueryStringException : oDataRoutingException
    {
        public oDataRouteInvalidJsonInQueryStringException(string parameter, string json) : base(400, "The json content in the querystring parameter " + parameter + " of the request is invalid, please check it; json found: " + json)
        {
        }
    }

    public class oDataRouteNoQueryStringInRouteException : oDataRoutingException
    {
        /// <summary>
        /// The parameter is quoted with a leading @, the form function parameters use to refer to
        /// querystring values.
        /// </summary>
        public oDataRouteNoQueryStringInRouteException(string parameter) : base(400, "The function parameters are referencing to the value @" + parameter + ", but there is no querystring in the url, please add a querystring containing the parameter")
        {
        }
    }

    public class oDataRouteInvalidParameterFormatInBodyException : oDataRoutingException
    {
        public oDataRouteInvalidParameterFormatInBodyException(string type) : base(400, "The json in the body's request is invalid, because it was expecting a '" + type + "' value")
        {
        }
    }

    public class oDataRouteParameterContractViolationException : oDataRoutingException
    {
        public oDataRouteParameterContractViolationException(string property, string type) : base(400, "The property '" + property + "' in body parameters is not a valid property for type: '" + type + "'")
        {
        }
    }

    public class oDataRouteUnsupportedQueryOption : oDataRoutingException
    {
        public oDataRouteUnsupportedQueryOption(string queryOption, string url) : base(400, "The queryoption '" + queryOption + "' is not supported in url: '" + url + "'")
        {
        }
    }

    public class oDataRouteInvalidQueryOptionArgument : oDataRoutingException
    {
        public oDataRouteInvalidQueryOptionArgument(string queryOption, string value) : base(500, "The value '" + value + "' is not supported in queryoption '" + queryOption + "'")
        {
        }
    }

    public class oDataRouteInvalidTotalCountParameter : oDataRoutingException
    {
        /// <summary>
        /// The handler parameter that receives the total count must be declared out int, and any
        /// other declaration yields this 500 error.
        /// </summary>
        public oDataRouteInvalidTotalCountParameter(string parameter) : base(500, "The parameter '" + parameter + "' must be fo type 'out int' in order to work")
        {
        }
    }

    public class oDataRouteInvalidManageQueryOptionsParameter : oDataRoutingException
    {
        /// <summary>
        /// The handler parameter that reports managed query options must be declared out bool.
        /// </summary>
        public oDataRouteInvalidManageQueryOptionsParameter(string parameter) : base(500, "The parameter '" + parameter + "' must be fo type 'out bool' in order to work")
        {
        }
    }

    public class oDataRouteInvalidODataExtraPropertiesParameter : oDataRoutingException
    {
        /// <summary>
        /// The handler parameter for extra OData properties must be declared out
        /// Dictionary&lt;string, object&gt;.
        /// </summary>
        public oDataRouteInvalidODataExtraPropertiesParameter(string parameter) : base(500, "The parameter '" + parameter + "' must be of type 'out Dictionary<string, object>' in order to work")
        {
        }
    }

    public class ODataRoutMethodNotAllowedException : oDataRoutingException
    {
        public ODataRoutMethodNotAllowedException(string verb) : base(405, "The requested resource does not support http method '" + verb + "'")
        {
        }
    }

}
