using System;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Web;
using PrireNor.Cache;
using Prirenor.Trace;
using PrireNor.Commons;
using Prirenor.Settings;

namespace PrireNor.Web.Services.Util
{
    static class SOAOperationUtils
    {

        #region Methods

        /// <summary>
        /// Gets the content encoding of the current HTTP Request
        /// </summary>
        public static Encoding GetEncodingFromHttpContext(HttpContext context)
        {
            // A null context or request gives null rather than throwing.
            if (context == null)
            {
                return null;
            }

            if (context.Request == null)
            {
                return null;
            }

            return context.Request.ContentEncoding;
        }

        /// <summary>
        /// Gets the content encoding of the current HTTP Request
        /// </summary>
        public static Encoding GetEncodingFromOperationContext(OperationContext context)
        {
            // Returns null, not an exception, when there is no context, no HTTP request property
            // (other transports), no Content-Type, no charset, or an unusable charset value.
            if (context == null)
            {
                return null;
            }

            // Check if it has an http request header (it may be using another binding)
            if (!context.RequestContext.RequestMessage.Properties.ContainsKey("httpRequest"))
            {
                return null;
            }

            // Get content type header
            string contentTypeHeader = ((HttpRequestMessageProperty)context.RequestContext.RequestMessage.Properties["httpRequest"]).Headers["Content-Type"];
            if (string.IsNullOrEmpty(contentTypeHeader))
            {
                return null;
            }

            if (contentTypeHeader.IndexOf("charset", StringComparison.InvariantCultureIgnoreCase) < 0)
            {
                return null;
            }

            // Has more than one charset, get first (manually added charset by third party implement to be first)
            var valuesCharset = contentTypeHeader.ToLower().Split(';').OrderByDescending(element => element).Where(element => element.IndexOf("charset", StringComparison.InvariantCultureIgnoreCase) >= 0).ToList();

            // The header is lower-cased and split on ';'. The pieces are sorted descending, and
            // only those containing "charset" are kept; the first of these is used.
            if (!valuesCharset.Any())
            {
                return null;
            }

            // The catch covers a piece with no '=' and names GetEncoding does not know, for
            // example a quoted value that keeps its quotes.
            try
            {
                // " charset=utf-8" splits on '=' to give "utf-8", which is passed to
                // Encoding.GetEncoding.
                return Encoding.GetEncoding(valuesCharset[0].Split('=')[1]);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Replaces the emoji chars.
        /// </summary>
        /// <param name="input">Json data response</param>
        public static string ReplaceEmojisChars(string input)
        {
            var json = input;

            try
            {
                // Matches ©, ®, any character from U+2000 to U+3300, and surrogate pairs led by
                // D83C to D83E. The ^ binds only to the © alternative, so © matches only at the
                // start of the input.
                var jRegex = new System.Text.RegularExpressions.Regex(@"(^\u00a9|\u00ae|[\u2000-\u3300]|\ud83c[\ud000-\udfff]|\ud83d[\ud000-\udfff]|\ud83e[\ud000-\udfff])");
                var matchesJson = jRegex.Matches(input);

                foreach (System.Text.RegularExpressions.Match aMatch in matchesJson)
                {
                    var originalValue = aMatch.Groups[0].Value;
                    json = json.Replace(originalValue, EncodeNonAsciiCharacters(originalValue));
                }

                return json;
            }
            catch (Exception)
            {
                // On any exception, the input is returned unchanged rather than partly replaced.
                return input;
            }
        }

        /// <summary>
        /// Converts the non ascii chars to ascii chars.
        /// </summary>
        /// <param name="value">The value.</param>
        public static string EncodeNonAsciiCharacters(string value)
        {
            var sb = new StringBuilder();
            foreach (var c in value)
            {
                if (c > 127)
                {
                    string encodedValue = "\\u" + ((int)c).ToString("x4");
                    sb.Append(encodedValue);
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Determines whether enabled method the specified method name.
        /// </summary>
			/// <param name="MethodName">Name of the method.</param>
        public static bool EnabledMethod(string MethodName)
        {
            // Defaults to enabled when the setting is absent.
            return CSettingsFactory.GetBoolean("enabledWSDeprecatedMethods", true);
        }

        #endregion

    }
}
