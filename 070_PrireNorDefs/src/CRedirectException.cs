/*
 * An application exception that carries a target URL: the constructor builds the message as
 * "Redirecting to: " plus the URL and keeps the URL in RedirectedURL. The serialization
 * constructor and GetObjectData read and write it under the key "m_RedirectedURL", so both must
 * use the same key for the URL to survive a round trip.
 */
using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Exception to redirect to a different location in the application
    /// </summary>
    [Serializable]
    public class CRedirectException : BaseApplicationException
    {
        string m_RedirectedURL;
        public string RedirectedURL
        {
            get
            {
                return m_RedirectedURL;
            }
        }
        public CRedirectException(BaseApplicationException.ENumberError idError,
                    string RedirectedURL)
            : base(idError, "Redirecting to: " + RedirectedURL)
        {
            m_RedirectedURL = RedirectedURL;
        }

        protected CRedirectException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.m_RedirectedURL = (string)info.GetValue("m_RedirectedURL", typeof(string));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_RedirectedURL", this.m_RedirectedURL);

            base.GetObjectData(info, context);
        }
    }
}
