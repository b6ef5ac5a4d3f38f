/*
 * Base for every catalog response, carrying an outcome kind and optional exception details,
 * written first and second in that order.
 */
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public abstract class CatalogResponse
    {
        public enum ResponseType
        {
            OK,
            ERROR,
            FAIL,
            CONFLICT
        }

        /// <summary>
        /// Only OK counts as success; ERROR, FAIL and CONFLICT all read as false.
        /// </summary>
        public bool Success
        {
            get
            {
                return Type == ResponseType.OK;
            }
        }

        [DataMember(Name = "responseType", Order = 1)]
        public ResponseType Type { get; set; }

        [DataMember(Name = "exception", Order = 2)] 
        public CatalogExceptionResponse Exception { get; set; }
    }
}
