/*
 * Wraps a JToken as HTTP content with an application/json content type and writes it to the
 * outgoing stream as indented JSON text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Prirenor.oData.Core.Response
{
    public class JsonContent : HttpContent
    {
        private readonly JToken _value;

        public JsonContent(JToken value)
        {
            _value = value;
            Headers.ContentType = new MediaTypeHeaderValue("application/json");
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var writer = new JsonTextWriter(new StreamWriter(stream)) { Formatting = Formatting.Indented };
            _value.WriteTo(writer);
            // Flushing moves the text buffered in the StreamWriter into the stream. The writer is
            // never closed, so the stream stays open when the completed task is returned.
            writer.Flush();
            return Task.FromResult((object)null);
        }

        protected override bool TryComputeLength(out long length)
        {
            length = -1;
            return false;
        }

    }
}
