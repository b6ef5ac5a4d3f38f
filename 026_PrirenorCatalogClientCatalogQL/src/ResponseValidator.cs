/*
 * Checks a REST response body and throws when it reports failure. Text that does not parse is
 * rejected with InvalidDataException. A JSON array is accepted as is. An object with status
 * "error" is turned into an exception: a deserialized one of the named type for CATALOGQL_ERROR
 * responses that include an exception payload, otherwise a plain Exception holding the raw text.
 */
using System;
using System.IO;

using Prirenor.UtilCommon.JSON;

using Newtonsoft.Json;

namespace Prirenor.Catalog.Client.CatalogQL
{
    using Prirenor.Injection.Attributes;

    // HACK: until the API of the Client returns the correct HTTP codes in the REST API methods, we detect an error when
    //       the response is JSON and the status code is "error".

    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class ResponseValidator : IResponseValidator
    {
        public void ValidateResponse(string jsonResult)
        {
            bool isValid = false;
            object data = JSONParser.ParseJSON(jsonResult, out isValid);

            if (!isValid)
            {
                throw new InvalidDataException(string.Format("Invalid JSON response: {0}'{1}'", Environment.NewLine, jsonResult));
            }

            // Arrays never carry a status field, so they pass without further checks.
            if (data is JSONArray)
            {
                return;
            }

            // Parsed values that are neither array nor object, such as a bare string or number,
            // are rejected here.
            var jsonResponse = data as JSONObject;
            if (jsonResponse == null)
            {
                throw new InvalidDataException("Invalid JSON response.");
            }

            // Any other status, or no status, returns normally.
            if (jsonResponse.has("status") && jsonResponse.getString("status") == "error")
            {
                string code = jsonResponse.has("code") ? jsonResponse.getString("code") : "";
                if (code == "CATALOGQL_ERROR" && jsonResponse.has("exception"))
                {
                    Type type = GetExceptionType(jsonResponse);
                    throw (Exception) JsonConvert.DeserializeObject(jsonResponse.get("exception").ToString(), type);
                }

                // Catch all exception
                throw new Exception(jsonResult);
            }
        }

        private Type GetExceptionType(JSONObject jsonResponse)
        {
            Type type = null;
            if (jsonResponse.has("exceptionType"))
            {
                // Passing false makes an unknown type name return null instead of throwing.
                type = Type.GetType(jsonResponse.getString("exceptionType"), false);
            }

            // The fallback to Exception covers missing names, non-exception types and abstract
            // types, which the deserializer could not instantiate.
            if (type == null || !typeof(Exception).IsAssignableFrom(type) || type.IsAbstract)
            {
                type = typeof (Exception);
            }

            return type;
        }
    }
}
