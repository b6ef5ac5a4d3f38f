using System;
using System.Web;
using System.Text;

namespace PrireNor.Defs
{
        /// <summary>
        /// Description of IHttpResponse.
        /// </summary>
        /// 
        public interface IHttpResponse
        {
                #region Properties
                /// <summary>
                /// Response Expires
                /// </summary>
                int Expires
                {
                        // Expiry of the response, as in the ASP.NET HttpResponse.Expires property.
                        get;
                        set;
                }

                /// <summary>
                /// HTTP Cookies
                /// </summary>
                HttpCookieCollection Cookies
                {
                        // Cookies added here are sent back to the client with the response.
                        get;
                }

                /// <summary>
                /// Gets or sets the HTTP character set for the output stream.
                /// </summary>
                string Charset
                {
                        // The HTTP charset that is reported in the Content-Type header.
                        get;
                        set;
                }

                /// <summary>
                /// Gets or sets the HTTP character set encoding for the output stream.
                /// </summary>
                Encoding ContentEncoding
                {
                        // The encoding actually used to write text; keep it in line with Charset.
                        get;
                        set;
                }

                /// <summary>
                /// Gets or sets the HTTP content type.
                /// </summary>
                string ContentType
                {
                        // MIME type of the body. Set it before writing output.
                        get;
                        set;
                }
                #endregion
                #region Methods
                /// <summary>
                /// Ends process response
                /// </summary>
                void End();

                /// <summary>
                /// Redirects to a page
                /// </summary>
                /// <param name="url">URL html</param>
                void Redirect(string url);

                /// <summary>
                /// Redirects to a page
                /// </summary>
                /// <param name="url">URL html</param>
                /// <param name="endResponse">END Response Indcator</param>
                void Redirect(string url, bool endResponse);

                /// <summary>
                /// Writes a string
                /// </summary>
                /// <param name="_string">Source Text</param>
                void Write(string _string);

                /// <summary>
                /// Writes a char
                /// </summary>
                /// <param name="_char">Character</param>
                void Write(char _char);

                /// <summary>
                /// Writes an object
                /// </summary>
                /// <param name="_object">Object Reference</param>
                void Write(object _object);

                /// <summary>
                /// Clears the response
                /// </summary>
                void Clear();

                /// <summary>
                /// Removes headers that were already added. It only works while the response is
                /// still buffered and no output has been flushed.
                /// </summary>
                void ClearHeaders();

                /// <summary>
                /// Writes an Binary to the responset
                /// </summary>
                /// <param name="buffer">Output Buffer</param>
                void BinaryWrite(byte[] buffer);
                #endregion
                /// <summary>
                /// Adds a header to the response
                /// </summary>
                /// <param name="sHeader">Header</param>
                /// <param name="sValue">Value</param>
                void AddHeader(string sHeader, string sValue);

                /// <summary>
                /// Estable el codigo del status del response
                /// </summary>
                /// <param name="statusCode">Codigo del status</param>
                void SetStatusCode(int statusCode);

                /// <summary>
                /// Retorna el codigo de status del response
                /// </summary>
                int GetStatusCode();
        }
}
