namespace PrireNor.Defs {
        /// <summary>
        /// Interface of HTTP utilities
        /// </summary>
        public interface IHttpServerUtility {

                #region Properties
                /// <summary>
                /// Gets and sets the time-out, in seconds, for resource execution on a server.
                /// </summary>
                int ScriptTimeout {
                        // Seconds a request may run before the server stops it.
                        get;
                        // Raise this for long operations; a value set too low cuts requests off
                        // early.
                        set;
                }
                #endregion

                #region Methods
                /// <summary>
                /// Executes a request to another resource using the specified URL
                /// </summary>
                /// <param name="path">Equivalent relative path</param>
                void Execute(string path);

                /// <summary>
                /// Encodes an HTML string and returns the encoded string.
                /// </summary>
                /// <param name="s">HTML source code</param>
                /// <returns>Source code encoded</returns>
                string HtmlEncode(string s);

                /// <summary>
                /// Performs HTML decoding of a string and returns a string.
                /// </summary>
                /// <param name="s">HTML source code</param>
                string HtmlDecode(string s);

                /// <summary>
                /// Encodes a URL string.
                /// </summary>
                /// <param name="s">URL source</param>
                /// <returns>URL encoded</returns>
                string UrlEncode(string s);

                /// <summary>
                /// Returns the physical file path that corresponds to the 
                /// specified virtual path on the Web server.
                /// </summary>
                /// <param name="path">"~/" representing root</param>
                /// <returns>file Path</returns>
                string MapPath(string path);
                #endregion
        }
}
