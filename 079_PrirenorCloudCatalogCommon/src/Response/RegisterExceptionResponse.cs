/*
 * Catalog response with no fields beyond the base outcome and exception.
 */
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class RegisterExceptionResponse : CatalogResponse
    {
    }
}
