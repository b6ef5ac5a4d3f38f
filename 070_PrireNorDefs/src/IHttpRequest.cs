using System;
using System.Collections.Specialized;
using System.Web;
namespace PrireNor.Defs {
        /// <summary>
        /// Interface for an Http request
        /// </summary>
        public interface IHttpRequest{
                /// <summary>
                /// Gets a Request values
                /// </summary>
                object this[string sKey]{ get; }


                /// <summary>
                /// Application path value
                /// </summary>
                string ApplicationPath { get; }

                /// <summary>
                /// Request Variables
                /// </summary>
                NameValueCollection QueryString { get; }

                /// <summary>
                /// Gets data from a web form
                /// </summary>
                NameValueCollection Form { get; }

                /// <summary>
                /// Gets server side variables
                /// </summary>
                NameValueCollection ServerVariables { get; }

                /// <summary>
                /// Gets the request cookies
                /// </summary>
                HttpCookieCollection Cookies { get; }
                
                /// <summary>
                /// Gets referer information
                /// </summary>
                Uri UrlReferrer { get; }

                /// <summary>
                /// Gets the URL of the current request
                /// </summary>
                Uri Url { get; }

                /// <summary>
                /// Valid user input
                /// </summary>
                void ValidateInput();

                #region Properties
                /// <summary>
                /// Gets the virtual path to the requested URL
                /// </summary>
                string Path { get; }

                /// <summary>
                /// Gets the languages supported by the client.
                /// </summary>
                string[] UserLanguages { get; }

                /// <summary>
                /// Gets the host IP address of the client.
                /// </summary>
                string UserHostAddress { get; }

                #endregion
        }
}
