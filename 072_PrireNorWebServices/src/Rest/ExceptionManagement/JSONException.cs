/*
 * Abstract base for service exceptions that carry a code string beside the message; each subclass
 * fixes its code in its constructor.
 */
using System;

namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    /// <summary>
    /// Summary description for JSONException
    /// </summary>
    public abstract class JSONException: ApplicationException
    {
        private string _jsonCode;
        /// <summary>
        /// The code can be changed after construction.
        /// </summary>
        public string JsonCode{ 
            get { return this._jsonCode; } 
            set { this._jsonCode = value; } 
        }
        /// <summary>
        /// The two-argument form chains to the three-argument one with a null inner exception.
        /// </summary>
        public JSONException(string message, string jsonCode)  : this(message, jsonCode, null){}
        public JSONException(string message, string jsonCode, Exception innerException) : base(message, innerException) { 
            this._jsonCode = jsonCode; 
        }
    }
}
