/*
 * Error details attached to a catalog response: a code, a message, further detail, the exception's
 * own message and a free-form data dictionary. Each is written under a lower-case JSON key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class CatalogExceptionResponse
    {
        [DataMember(Name = "code")] public string Code { get; set; }

        [DataMember(Name = "message")] public string Message { get; set; }

        [DataMember(Name = "detail")] public string Detail { get; set; }

        [DataMember(Name = "exceptionMessage")] public string ExceptionMessage { get; set; }

        [DataMember(Name = "data")] public IDictionary Data { get; set; }
    }
}
