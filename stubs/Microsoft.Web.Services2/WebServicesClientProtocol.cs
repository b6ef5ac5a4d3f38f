// Stand-in for Web Services Enhancements 2.0 (Microsoft.Web.Services2), which no registry serves.
// WebServicesClientProtocol is the framework's SoapHttpClientProtocol: calls go out as SOAP over
// HTTP with the HTTP credentials set on the client. When the request context holds security
// tokens, the WS-Security header (timestamp, username tokens) is written into the message; no
// signing or encryption (WSE's policy engine) is done.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Web.Services.Protocols;
using Microsoft.Web.Services2.Security;

namespace Microsoft.Web.Services2
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private readonly SoapContext _requestSoapContext = new SoapContext();

        public SoapContext RequestSoapContext
        {
            get { return _requestSoapContext; }
        }

        /// <summary>Adds the WS-Security header to the outgoing message when a token was given.</summary>
        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            if (_requestSoapContext.Security.Tokens.Count > 0)
            {
                message.Headers.Add(_requestSoapContext.Security.ToHeader(DateTime.UtcNow));
            }

            return base.GetWriterForMessage(message, bufferSize);
        }
    }

    public class SoapContext
    {
        private readonly Security.Security _security = new Security.Security();

        public Security.Security Security
        {
            get { return _security; }
        }
    }
}

namespace Microsoft.Web.Services2.Security
{
    /// <summary>The WS-Security header; like WSE's, it is a SOAP header the caller may make optional.</summary>
    public class Security : SoapHeader
    {
        private readonly Utility.Timestamp _timestamp = new Utility.Timestamp();
        private readonly List<Tokens.SecurityToken> _tokens = new List<Tokens.SecurityToken>();

        public Security()
        {
            MustUnderstand = true;
        }

        public Utility.Timestamp Timestamp
        {
            get { return _timestamp; }
        }

        public ICollection<Tokens.SecurityToken> Tokens
        {
            get { return _tokens; }
        }

        internal const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        internal const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        /// <summary>The wsse:Security element: a timestamp valid for TtlInSeconds, then the tokens.</summary>
        internal SoapUnknownHeader ToHeader(DateTime now)
        {
            var document = new XmlDocument();
            var security = document.CreateElement("wsse", "Security", WsseNamespace);
            if (MustUnderstand)
            {
                var mustUnderstand = document.CreateAttribute("soap", "mustUnderstand", "http://schemas.xmlsoap.org/soap/envelope/");
                mustUnderstand.Value = "1";
                security.Attributes.Append(mustUnderstand);
            }

            var timestamp = document.CreateElement("wsu", "Timestamp", WsuNamespace);
            timestamp.AppendChild(document.CreateElement("wsu", "Created", WsuNamespace)).InnerText = now.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            timestamp.AppendChild(document.CreateElement("wsu", "Expires", WsuNamespace)).InnerText = now.AddSeconds(_timestamp.TtlInSeconds).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            security.AppendChild(timestamp);
            foreach (var token in _tokens)
            {
                security.AppendChild(token.ToXml(document));
            }

            return new SoapUnknownHeader { Element = security };
        }
    }
}

namespace Microsoft.Web.Services2.Security.Utility
{
    public class Timestamp
    {
        public Timestamp()
        {
            TtlInSeconds = 300;
        }

        public long TtlInSeconds { get; set; }
    }
}

namespace Microsoft.Web.Services2.Security.Tokens
{
    public enum PasswordOption
    {
        SendNone,
        SendHashed,
        SendPlainText
    }

    public abstract class SecurityToken
    {
        internal abstract System.Xml.XmlElement ToXml(System.Xml.XmlDocument document);
    }

    public class UsernameToken : SecurityToken
    {
        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            Username = username;
            Password = password;
            PasswordOption = passwordOption;
        }

        public string Username { get; private set; }

        public string Password { get; private set; }

        public PasswordOption PasswordOption { get; private set; }

        /// <summary>wsse:UsernameToken; the password goes as text with SendPlainText (the option callers use), otherwise it is left out.</summary>
        internal override System.Xml.XmlElement ToXml(System.Xml.XmlDocument document)
        {
            const string wsse = Microsoft.Web.Services2.Security.Security.WsseNamespace;
            var token = document.CreateElement("wsse", "UsernameToken", wsse);
            token.AppendChild(document.CreateElement("wsse", "Username", wsse)).InnerText = Username ?? string.Empty;
            if (PasswordOption == PasswordOption.SendPlainText)
            {
                var password = document.CreateElement("wsse", "Password", wsse);
                password.SetAttribute("Type", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText");
                password.InnerText = Password ?? string.Empty;
                token.AppendChild(password);
            }

            return token;
        }
    }
}
