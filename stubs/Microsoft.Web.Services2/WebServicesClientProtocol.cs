// Stand-in for Web Services Enhancements 2.0 (Microsoft.Web.Services2), which no registry serves.
// WebServicesClientProtocol is the framework's SoapHttpClientProtocol: calls go out as plain SOAP
// over HTTP with the HTTP credentials set on the client. The WS-Security header (username token,
// timestamp) is held but not written into the message.
using System.Collections.Generic;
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
    }
}
