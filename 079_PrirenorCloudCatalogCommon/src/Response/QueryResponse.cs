using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Prirenor.Cloud.Catalog.Common.Response
{
    [DataContract]
    public class QueryResponse : CatalogResponse
    {
        public QueryResponse() { }

        [DataMember(Name = "objects")]
        public List<CatalogObject> Objects { get; set; }

        /// <summary>
        /// Total rows of a paged query, when the store reports it.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The objects by id as the store read them, before they are built into Objects.
        /// </summary>
        public Dictionary<Guid, CatalogObject> BaseObjects { get; set; }

        /// <summary>
        /// Reads only the "objects" array. If that array is absent, Objects is null and the
        /// response is still marked OK.
        /// </summary>
        internal static QueryResponse FromJson(string text, CatalogObjectBuilder.ContentTypeSerializer serializer)
        {
            var jsonResponse = JsonSerializer.DeserializeFromString<JsonObject>(text).Get<JsonArrayObjects>("objects");

            CatalogObjectBuilder.Options options = new CatalogObjectBuilder.Options();
            return new QueryResponse
            {
                Objects = jsonResponse?.ConvertAll(o => CatalogObjectBuilder.ForServer(options).FromJsonObject(o, serializer, false, CatalogObjectBuilder.ContentTypeDeserializer.Text)),
                Type = CatalogResponse.ResponseType.OK
            };
        }
    }
}
