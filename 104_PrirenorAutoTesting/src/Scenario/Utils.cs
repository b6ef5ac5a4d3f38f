using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Text;
using System.Web;

using Prirenor.AutoTesting.Scenario.Model.Request;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Vision.Settings;

using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Prirenor.AutoTesting.Scenario
{
    class Utils
    {
        #region Methods

        /// <summary>
        /// Encodes form data using specific charset
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static string EncodeFormData(IDictionary<string, string> data)
        {
            var result = new StringBuilder();

            foreach (var pair in data)
            {
                if (result.Length > 0)
                {
                    result.Append("&");
                }

                // Keys and values are encoded one by one, so an "&" or "=" inside them does not
                // break the pair layout.
                var key = HttpUtility.UrlEncode(pair.Key);
                var value = HttpUtility.UrlEncode(pair.Value);

                result.AppendFormat("{0}={1}", key, value);
            }

            return result.ToString();
        }

        internal static string EncodeFormData(IDictionary<string, object> data)
        {
            var result = new StringBuilder();
            foreach (var pair in data)
            {
                if (result.Length > 0)
                {
                    result.Append("&");
                }

                var key = HttpUtility.UrlEncode(pair.Key);
                // A null value throws NullReferenceException here, unlike the string overload.
                var value = HttpUtility.UrlEncode(pair.Value.ToString());

                result.AppendFormat("{0}={1}", key, value);
            }

            return result.ToString();
        }

        /// <summary>
        /// Reads the configuration setting.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        internal static string ReadConfigurationSetting(string key)
        {
            return CSettingsFactory.Settings[key];
        }

        /// <summary>
        /// Reads the configuration setting.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        internal static T ReadConfigurationSetting<T>(string key, T defaultValue) where T : struct
        {
            var value = ConfigurationManager.AppSettings[key];
            var t = typeof(T);
            // For enums a missing or unparsable value returns the given default.
            if (t.IsEnum)
            {
                T res;
                return !Enum.TryParse(value, out res)
                           ? defaultValue
                           : res;
            }
            // For other types a missing value returns defaultValue; a bad value
            // throws from ChangeType.
            return !string.IsNullOrEmpty(value) ? (T)Convert.ChangeType(value, t) : defaultValue;
        }

        /// <summary>
        /// Creates the error message.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        internal static string CreateErrorMessage(Exception ex)
        {
            var message = string.Empty;
            if (ex != null)
            {
                var exception = ex;
                message = exception.Message + Environment.NewLine + exception.StackTrace;
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    // Recurses through the whole inner exception chain, joining each level with
                    // "-->".
                    message += string.Format("{0} --> {1}", Environment.NewLine, CreateErrorMessage(ex));
                }
            }

            return message;
        }

        /// <summary>
        /// Creates the serialization settings.
        /// </summary>
        /// <returns>The new settings.</returns>
        internal static JsonSerializerSettings CreateSerializationSettings()
        {
            return new JsonSerializerSettings
                       {
                           Culture = new CultureInfo("en"),
                           NullValueHandling = NullValueHandling.Ignore,
                           Converters = new List<JsonConverter>
                                   {
                                       new StringEnumConverter { CamelCaseText = true },
                                       new VersionConverter()
                                   }
                       };
        }

        /// <summary>
        /// Creates an uri on the specified host .
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="relativeUri">The relative URI.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        internal static Uri CreateUri(string host, string relativeUri)
        {
            if (string.IsNullOrEmpty(host))
            {
                throw new ArgumentException("The host is invalid", host); 
            }

            if (string.IsNullOrEmpty(relativeUri))
            {
                throw new ArgumentException("The relative path is invalid", relativeUri);
            }

            var baseUri = new Uri(host);
            Uri relative;
            // The TryCreate result is ignored; when combining fails, null is returned instead of
            // an exception.
            Uri.TryCreate(baseUri, relativeUri, out relative);
            return relative;
        }

        /// <summary>
        /// Escape a string ensuring it is wrapped in quotes.
        /// </summary>
        /// <param name="input">The string to escape.</param>
        /// <returns>Escaped string wrapped in quotes.</returns>
        internal static string EscapeString(string input)
        {
	        input = input ?? string.Empty;
            // Doubles inner quotes, as in CSV quoting; a null input becomes "".
            return string.Format("\"{0}\"", input.Replace("\"", "\"\""));
	    }

        #endregion
    }
}
