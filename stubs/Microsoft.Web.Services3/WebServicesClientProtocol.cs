// Stand-in for Web Services Enhancements 3.0 (Microsoft.Web.Services3), which no registry serves.
// WebServicesClientProtocol is the framework's SoapHttpClientProtocol: calls go out as plain SOAP
// over HTTP with the HTTP credentials set on the client. The WS-Security header (username token,
// timestamp), MTOM encoding and policies are held but not written into the message.
using System;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private readonly SoapContext _requestSoapContext = new SoapContext();
        private Policy _policy;

        /// <summary>MTOM is not written by this stand-in; the flag is only kept.</summary>
        public bool RequireMtom { get; set; }

        public SoapContext RequestSoapContext
        {
            get { return _requestSoapContext; }
        }

        public void SetPolicy(Policy policy)
        {
            _policy = policy;
        }

        public Policy GetPolicy()
        {
            return _policy;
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

namespace Microsoft.Web.Services3.Security
{
    public class Security
    {
        private readonly Utility.Timestamp _timestamp = new Utility.Timestamp();
        private readonly List<Tokens.SecurityToken> _tokens = new List<Tokens.SecurityToken>();

        public Security()
        {
            MustUnderstand = true;
        }

        public bool MustUnderstand { get; set; }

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

namespace Microsoft.Web.Services3.Security.Utility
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

namespace Microsoft.Web.Services3.Security.Tokens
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
        /// <summary>
        /// Only the three arguments are kept. WSE's token also makes a nonce and creation time, and
        /// with SendHashed it sends a digest of the password instead of the password. This stub
        /// makes none of these.
        /// </summary>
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

namespace Microsoft.Web.Services3.Design
{
    public abstract class PolicyAssertion
    {
    }

    public class Policy
    {
        private readonly List<PolicyAssertion> _assertions = new List<PolicyAssertion>();

        public Policy(params PolicyAssertion[] assertions)
        {
            if (assertions != null)
            {
                _assertions.AddRange(assertions);
            }
        }

        public IList<PolicyAssertion> Assertions
        {
            get { return _assertions; }
        }
    }
}

namespace Microsoft.Web.Services3.Xml
{
}
