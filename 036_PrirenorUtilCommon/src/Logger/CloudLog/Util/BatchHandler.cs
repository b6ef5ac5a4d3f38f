/*
 * Builds and sends one multipart/mixed POST in the Azure Table Storage batch format. Each element
 * becomes an application/http part holding a serialized request, placed in a named inner multipart
 * section created by CreateMpContent. Execute nests every section in the outer body, sends it
 * through RequestHandler's shared HttpClient, and extracts one status per part of the multipart
 * reply. An instance holds a single request, so it is built once, executed once and then dropped.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// MainStatus is the outer HttpStatusCode name, such as "Accepted"; InnerResponses has one
    /// entry per reply part, in reply order, with a numeric status string, or an empty one when
    /// none was found.
    /// </summary>
    public class BatchHandlerResponse
    {
        public string MainStatus;
        public List<MultipartContentResponse> InnerResponses = new List<MultipartContentResponse>();
    }

    public class BatchHandler
    {
        private string batchUrl;
        private HttpRequestMessage batchRequest;
        private MultipartContent batchContent;
        /// <summary>
        /// Inner sections keyed by the text after ':' in the composite name; at Execute they are
        /// nested in the dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, MultipartContent> contents;
        private Dictionary<string, string> headers;    

        public BatchHandler(string batchUrl, Dictionary<string, string> headers = null)
        {
            this.batchUrl = batchUrl;
            this.headers = headers;
            this.contents = new Dictionary<string, MultipartContent>();
            PrepareBuildRequest();
        }

        private void PrepareBuildRequest()
        {
            this.batchRequest = new HttpRequestMessage(HttpMethod.Post, batchUrl);
            // Each boundary, outer and inner, carries a fresh GUID, so they differ from one
            // another.
            this.batchContent = new MultipartContent("mixed",
                EBatchMultipartContentTypes.batch + "_" + Guid.NewGuid());

            if (this.headers != null)
            {
                foreach (var header in this.headers)
                {
                    this.batchRequest.Headers.Add(header.Key, header.Value);
                }
            }
            else
            {
                this.headers = new Dictionary<string, string>();
            }
        }

        public void AddAuthorization(string scheme)
        {
            this.batchRequest.Headers.Add("Authorization", scheme);
        }

        /// <summary>
        /// Accepts "prefix:name": with exactly two non-empty parts it creates, on first use, a
        /// section whose boundary is prefix plus a GUID and returns name as the key. Example:
        /// "changeset:set1" gives "set1"; "set1" or "a:b:c" return "default" without creating a
        /// section.
        /// </summary>
        public string CreateMpContent(string compositeName)
        {
            string[] names = compositeName.Split(':');
            if (names.Length == 2 && !string.IsNullOrEmpty(names[0]) && !string.IsNullOrEmpty(names[1]))
            {
                if (!contents.ContainsKey(names[1]))
                {
                    this.contents[names[1]] = new MultipartContent("mixed",
                        names[0] + "_" + Guid.NewGuid());
                }

                return names[1];
            }

            return "default";
        }

        public void AddContent(string multiparContentName, BatchElement element)
        {
            string key = this.CreateMpContent(multiparContentName);
            this.AddBatchElement(key, element);
        }

        public void AddContents(string multiparContentName, List<BatchElement> elements)
        {
            string key = this.CreateMpContent(multiparContentName);

            foreach (BatchElement element in elements)
            {
                this.AddBatchElement(key, element);
            }
        }

        private void FinishBuildRequest()
        {
            foreach (var content in this.contents)
            {
                this.batchContent.Add(content.Value);
            }

            batchRequest.Content = batchContent;
        }

        /// <summary>
        /// Call once per instance: a second call adds the sections to the outer body again, and an
        /// HttpRequestMessage cannot be sent twice. The reply body must be multipart for
        /// ReadAsMultipartAsync to parse it.
        /// </summary>
        public async Task<BatchHandlerResponse> Execute(OnExecuteBatchRequest onResponse = null)
        {
            FinishBuildRequest();

            HttpResponseMessage responseMessage = await RequestHandler.SharedClient.SendAsync(this.batchRequest);
            var multiparContent = await responseMessage.Content.ReadAsMultipartAsync();

            BatchHandlerResponse response = new BatchHandlerResponse();
            response.MainStatus = responseMessage.StatusCode.ToString();

            foreach (var content in multiparContent.Contents)
            {
                var contentResponse = await content.ReadAsStringAsync();

                response.InnerResponses.Add(new MultipartContentResponse()
                {
                    Status = ExtractResponseCode(contentResponse),
                    Content = contentResponse
                });
            }

            onResponse?.Invoke(response);

            return response;
        }

        /// <summary>
        /// Returns the second word of the first line containing "HTTP/" that has more than two
        /// words, e.g. "HTTP/1.1 201 Created" gives "201"; an empty string if no line qualifies.
        /// </summary>
        private string ExtractResponseCode(string batchResponse)
        {
            string result = "";

            foreach (string content in batchResponse.Split('\n'))
            {
                if (content.Contains("HTTP/"))
                {
                    var words = content.Split(' ');
                    if (words.Length > 2)
                    {
                        result = words[1];
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only "json" (UTF-8 application/json body) and "http" (no body) produce a part; any other
        /// ContentType is dropped. The key must name an existing section, or the dictionary lookup
        /// throws.
        /// </summary>
        private void AddBatchElement(string contentkey, BatchElement element)
        {
            var requestMessage = new HttpRequestMessage(element.Method, element.Url);
            AddHeadersForDelete(element, requestMessage);
            HttpMessageContent content = null;

            if (element.ContentType == "json")
            {
                requestMessage.Content = new StringContent(element.Content, Encoding.UTF8, "application/json");
                content = GetHttpMessageContent(requestMessage);
            }
            else if(element.ContentType == "http")
            {
                content = GetHttpMessageContent(requestMessage);
            }

            if(content != null)
                contents[contentkey].Add(content);
        }

        /// <summary>
        /// If-Match: * makes the delete apply whatever the entity's current ETag.
        /// </summary>
        private static void AddHeadersForDelete(BatchElement element, HttpRequestMessage requestMessage)
        {
            if (element.Method == HttpMethod.Delete)
            {
                requestMessage.Headers.Add(
                    "If-Match",
                    "*");
            }
        }

        /// <summary>
        /// HttpMessageContent sets its own Content-Type with a msgtype parameter; it is replaced
        /// with plain application/http plus binary transfer encoding, the part headers the batch
        /// format expects.
        /// </summary>
        private static HttpMessageContent GetHttpMessageContent(HttpRequestMessage requestMessage)
        {
            var content = new HttpMessageContent(requestMessage);
            content.Headers.Remove("Content-Type");
            content.Headers.Add("Content-Type", "application/http");
            content.Headers.Add("Content-Transfer-Encoding", "binary");
            return content;
        }
    }
}
