/*
 * Builds a SAML 2.0 identity provider in the test itself and drives the federate SAML2
 * authenticator against it. The constructor writes IdP metadata to a temporary file, puts the
 * service provider's options into the global cache, and swaps the session store and cookie session
 * for fakes that record what they are handed. The tests then check three things: the signed,
 * deflated AuthnRequest in the login redirect; how a crafted SAMLResponse posted back is accepted
 * or refused; and the signed answer to an IdP-started logout. Helpers deflate XML, give the
 * service provider's certificate its private key, and sign and optionally encrypt assertions the
 * way an IdP would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Web;
using System.Xml;
using PrireNor.Authentication.Authenticator;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Cache;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.BL;
using PrireNor.Saml2.DA;
using PrireNor.Saml2.DA.Model;
using PrireNor.Saml2.Exceptions;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Prirenor.DependencyInjector;
using Prirenor.MD.Services.Forms;
using SimpleInjector;
using Xunit;

namespace PrireNor.Authentication.Tests
{
    /// <summary>
    /// Federated sign-in by SAML 2.0, through the authenticator the federate factory gives for
    /// the Saml2 subtype (Saml2AuthenticatorProvider over PrireNor.Saml2): the AuthnRequest it
    /// redirects to, and the IdP's SAMLResponse it accepts or refuses.
    /// </summary>
    public class Saml2SignInTests : IDisposable
    {
        private const string SpUrl = "https://portal.test/app";
        private const string IdpEntityId = "https://idp.test/saml";
        private const string IdpSsoUrl = "https://idp.test/saml/sso";
        private const string IdpSloUrl = "https://idp.test/saml/slo";

        /// <summary>
        /// Key pairs are static and lazy, so each is made once for the whole run and shared by
        /// every test instance xUnit creates. IdpKey's certificate goes into the metadata.
        /// Intruder's certificate never does, so anything it signs should fail verification. SpKey
        /// is the service provider's own pair.
        /// </summary>
        private static readonly Lazy<IdentityProvider.SigningKey> IdpKey = new Lazy<IdentityProvider.SigningKey>(() => new IdentityProvider.SigningKey("CN=saml-idp.test"));
        private static readonly Lazy<IdentityProvider.SigningKey> Intruder = new Lazy<IdentityProvider.SigningKey>(() => new IdentityProvider.SigningKey("CN=saml-intruder"));
        private static readonly Lazy<IdentityProvider.SigningKey> SpKey = new Lazy<IdentityProvider.SigningKey>(() => new IdentityProvider.SigningKey("CN=portal.test"));

        /// <summary>
        /// Each test instance gets its own metadata file name, so instances never overwrite each
        /// other's file; Dispose deletes it.
        /// </summary>
        private readonly string _metadataPath = Path.Combine(Path.GetTempPath(), "saml2-metadata-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Every session object the authenticator passes to the fake store's Create lands here, so
        /// tests can count and inspect kept sessions.
        /// </summary>
        private readonly List<AssertionSessionHandler> _sessions = new List<AssertionSessionHandler>();
        /// <summary>
        /// Session indexes passed to RemoveBySessionIndex, in call order, used to check which
        /// sessions a logout ended.
        /// </summary>
        private readonly List<string> _endedSessionIndexes = new List<string>();
        private readonly AuthenticationHost _host;
        private readonly IAuthenticator _authenticator;

        public Saml2SignInTests()
        {
            // The metadata gives the IdP entity ID, its signing certificate and HTTP-Redirect
            // endpoints for SSO and SLO; the tests expect the authenticator's redirect URLs to
            // start with exactly these locations.
            File.WriteAllText(_metadataPath,
                "<md:EntityDescriptor xmlns:md=\"urn:oasis:names:tc:SAML:2.0:metadata\" entityID=\"" + IdpEntityId + "\">" +
                "<md:IDPSSODescriptor protocolSupportEnumeration=\"urn:oasis:names:tc:SAML:2.0:protocol\">" +
                "<md:KeyDescriptor use=\"signing\"><KeyInfo xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><X509Data><X509Certificate>" +
                Convert.ToBase64String(IdpKey.Value.Certificate.RawData) + "</X509Certificate></X509Data></KeyInfo></md:KeyDescriptor>" +
                "<md:SingleSignOnService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=\"" + IdpSsoUrl + "\"/>" +
                "<md:SingleLogoutService Binding=\"urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect\" Location=\"" + IdpSloUrl + "\"/>" +
                "</md:IDPSSODescriptor></md:EntityDescriptor>");

            // One certificate with a private key serves for both signing and encryption; the
            // encrypted-assertion case wraps its session key with SpKey's public key, so only this
            // private key can unwrap it.
            var spCertificate = WithPrivateKey(SpKey.Value);
            var options = new SamlFederateOptions(EAuthenticationType.FederateAuthentication, EAuthenticationSubType.Saml2, null)
            {
                IdentityProviderMetadataFilePath = _metadataPath,
                ServiceProviderURL = SpUrl,
                SelectedSigningAlgorithm = FederateSignaturegAlgorithm.SHA256,
                BindingSSO = 1,
                BindingSLO = 1,
                SessionTimeoutInMinutes = 20,
                CookieType = CookieType.Session,
                SignatureCertificate = spCertificate,
                EncryptionCertificate = spCertificate
            };

            _host = new AuthenticationHost(new PrirenorOptions(EAuthenticationType.PrireNor, EAuthenticationSubType.Unknown), injector =>
            {
                // Create reports one affected row; the handler casts the first argument to
                // AssertionSessionHandler, so a different argument type would throw inside the
                // test.
                injector.RegisterInstance<IAssertionSessionHandlerDataAccess>(new Fake<IAssertionSessionHandlerDataAccess>()
                    .On("Create", a => { _sessions.Add((AssertionSessionHandler)a[0]); return 1; })
                    .On("RemoveBySessionIndex", a => { _endedSessionIndexes.Add((string)a[0]); return 1; })
                    .Object);
                // The session cookie: forms-authentication tickets need the web host's machine key.
                var cookieSession = new Fake<ISessionValidationMethod>().On("AuthenticateRequest", a =>
                {
                    // The cookie value is "ticket-" plus the user name, e.g. "ticket-ana"; the
                    // sign-in test later expects the session's HttpSessionId to be derived from
                    // this exact string.
                    var cookie = new HttpCookie(PrirenorCookies.BZAUTH);
                    cookie.Values["value"] = "ticket-" + ((CredentialsFromUser)a[0]).UserName;
                    ((HttpContext)a[3]).Response.Cookies.Add(cookie);
                    return null;
                }).On("InvalidateSession", a => null).Object;
                // Only the Saml2 subtype gets the cookie session; any other subtype gets null.
                injector.RegisterInstance<ISubTypeAuthenticatorSessionValidationMethodResolver>(new Fake<ISubTypeAuthenticatorSessionValidationMethodResolver>()
                    .On("GetInstance", a => (EAuthenticationSubType)a[0] == EAuthenticationSubType.Saml2 ? cookieSession : null).Object);
                // The settings fake hands back its second argument as the setting's value.
                injector.RegisterInstance<IBLApplicationSettings>(new Fake<IBLApplicationSettings>().On("GetAppSetting", a => a[1]).Object);
            });
            // The options the catalog gives the SAML2 method, where the authenticator reads them.
            CCacheManager.GlobalCache.Add("AUTHOPT", "SAMLAUTHOPT", options);
            // Registers the account, user id 7, whose domain and user name the test NameID
            // "corp\ana" carries.
            _host.AddUser(7, "corp", "ana", "secret");
            // The authenticator is resolved last, after the injector overrides, the cached options
            // and the user are in place.
            _authenticator = _host.Injector.Resolve<IFederateAuthenticatorFactory>().GetInstance(EAuthenticationSubType.Saml2);
        }

        public void Dispose()
        {
            // Disposes the host before deleting the metadata file it was configured with.
            _host.Dispose();
            File.Delete(_metadataPath);
        }

        // The sign-in redirects to the IdP's SSO endpoint with a signed, deflated AuthnRequest
        // from this service provider.
        [Fact]
        public void TheSignInRedirectsWithAnAuthnRequestForTheIdentityProvider()
        {
            // The cast reaches GetLogInUrl on the concrete provider; "corp" is the domain and
            // "state1" should come back as RelayState.
            string url = ((Saml2AuthenticatorProvider)_authenticator).GetLogInUrl("corp", "state1", AuthenticationHost.Request());

            Assert.StartsWith(IdpSsoUrl + "?SAMLRequest=", url);
            // Everything after the first '?' is the redirect query, which is parsed here and also
            // used raw for the signature check below.
            string query = url.Substring(url.IndexOf('?') + 1);
            var parameters = HttpUtility.ParseQueryString(query);
            var request = new XmlDocument();
            // The HTTP-Redirect binding carries the request as base64 of raw DEFLATE data, so it
            // is decoded, then inflated straight into the XML document.
            using (var inflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(parameters["SAMLRequest"])), CompressionMode.Decompress))
            {
                request.Load(inflate);
            }
            var ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("samlp", "urn:oasis:names:tc:SAML:2.0:protocol");
            ns.AddNamespace("saml", "urn:oasis:names:tc:SAML:2.0:assertion");
            Assert.Equal("AuthnRequest", request.DocumentElement.LocalName);
            Assert.Equal(IdpSsoUrl, request.DocumentElement.GetAttribute("Destination"));
            Assert.Equal(SpUrl, request.SelectSingleNode("/samlp:AuthnRequest/saml:Issuer", ns).InnerText);
            Assert.Equal("urn:oasis:names:tc:SAML:1.1:nameid-format:emailAddress", ((XmlElement)request.SelectSingleNode("//samlp:NameIDPolicy", ns)).GetAttribute("Format"));
            Assert.Equal("state1", parameters["RelayState"]);
            Assert.Equal("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256", parameters["SigAlg"]);

            // The redirect signature covers the query as sent, up to but excluding "&Signature="
            // (SAMLRequest, RelayState, SigAlg), so the exact encoded bytes are verified, not
            // re-encoded values.
            string signed = query.Substring(0, query.IndexOf("&Signature=", StringComparison.Ordinal));
            byte[] signature = Convert.FromBase64String(parameters["Signature"]);
            // The check uses the service provider's public key with SHA-256 and PKCS#1 v1.5
            // padding, which matches the rsa-sha256 SigAlg asserted above.
            Assert.True(((RSA)SpKey.Value.Certificate.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(signed), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        // A response whose assertion the IdP signed (sent in clear or encrypted for this service
        // provider) signs the user in under the NameID and keeps the SAML2 session.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ASignedAssertionSignsTheUserIn(bool encrypted)
        {
            string errorMessage = null;
            // The credentials start empty; domain and user name have to come from the assertion's
            // NameID, "corp\ana" split into "corp" and "ana".
            var response = _authenticator.authenticate(new CredentialsFromUser(), PostBack(SamlResponse(@"corp\ana", encrypt: encrypted)), ref errorMessage);

            Assert.True(response.Authenticate);
            Assert.Equal("corp", response.Domain);
            Assert.Equal("ana", response.UserName);
            // Exactly one session must be kept; a second Create call would fail here.
            var session = Assert.Single(_sessions);
            Assert.Equal(response.AssertionId, session.AssertionId);
            Assert.Equal(@"corp\ana", session.Username);
            // "_session1" is the SessionIndex that SamlResponse always writes into the
            // AuthnStatement.
            Assert.Equal("_session1", session.SessionIndex);
            Assert.Equal(IdpEntityId, session.EntityId);
            Assert.Equal(@"corp\ana", session.Assertion.Subject.Value);
            // The expected id is "_" followed by the SHA-256 hash of "ticket-ana", the cookie
            // value the fake session method wrote.
            Assert.Equal("_" + AuthenticationTools.CreateSHA256Hash("ticket-ana"), session.HttpSessionId);
        }

        // An assertion altered after signing, one that has expired, and a response with an error
        // status are refused, and no session is kept.
        [Theory]
        [InlineData("tampered", typeof(Saml2AssertionSignatureCouldNotBeVerifiedException))]
        [InlineData("expired", typeof(Saml2AssertionIsExpiredException))]
        [InlineData("denied", typeof(Saml2StatusException))]
        public void ABadResponseIsRefused(string fault, Type refusal)
        {
            // "expired" sets NotOnOrAfter one minute in the past; "denied" sets a Responder
            // status, and SamlResponse then leaves the assertion out entirely.
            string xml = SamlResponse(@"corp\ana",
                notOnOrAfter: fault == "expired" ? DateTime.UtcNow.AddMinutes(-1) : (DateTime?)null,
                status: fault == "denied" ? "urn:oasis:names:tc:SAML:2.0:status:Responder" : null);
            if (fault == "tampered")
            {
                // The NameID is changed after signing, so the assertion's digest no longer matches
                // its content while the signature element stays intact.
                xml = xml.Replace(@"corp\ana", @"corp\boss");
            }

            string errorMessage = null;
            // Record.Exception captures the throw, so the type can be checked before confirming
            // that no session was stored.
            Exception error = Record.Exception(() => _authenticator.authenticate(new CredentialsFromUser(), PostBack(xml), ref errorMessage));

            Assert.IsType(refusal, error);
            Assert.Empty(_sessions);
        }

        // A single logout the IdP starts (HTTP-Redirect) ends the sessions it names and is answered,
        // signed, at the IdP's logout endpoint: Success when the request's signature verifies
        // against the IdP's metadata key, RequestDenied when another key signed it.
        [Theory]
        [InlineData(false, "urn:oasis:names:tc:SAML:2.0:status:Success")]
        [InlineData(true, "urn:oasis:names:tc:SAML:2.0:status:RequestDenied")]
        public void TheIdentityProvidersLogoutRequestIsAnswered(bool signedByIntruder, string status)
        {
            // The request names the same NameID and SessionIndex "_session1" that a signed-in
            // session would carry; its ID "_logout1" must come back as InResponseTo.
            string logoutRequest = "<samlp:LogoutRequest xmlns:samlp=\"urn:oasis:names:tc:SAML:2.0:protocol\" xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\" ID=\"_logout1\" Version=\"2.0\" IssueInstant=\"" + DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") + "\">" +
                                   "<saml:Issuer>" + IdpEntityId + "</saml:Issuer><saml:NameID>corp\\ana</saml:NameID><samlp:SessionIndex>_session1</samlp:SessionIndex></samlp:LogoutRequest>";
            // Parameters are escaped and ordered SAMLRequest, RelayState, SigAlg, because the
            // redirect-binding signature is computed over this exact string.
            string query = "SAMLRequest=" + Uri.EscapeDataString(Deflate(logoutRequest)) + "&RelayState=r1&SigAlg=" + Uri.EscapeDataString("http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
            // The choice of key decides the expected status: IdpKey matches the metadata
            // certificate, while Intruder's signature cannot verify against it.
            byte[] signature = (signedByIntruder ? Intruder : IdpKey).Value.PrivateKey.SignData(Encoding.UTF8.GetBytes(query), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            query += "&Signature=" + Uri.EscapeDataString(Convert.ToBase64String(signature));
            // The full query is given both in the URL and as the query string, so the handler can
            // read either the parsed parameters or the raw signed text.
            var context = new HttpContext(new HttpRequest("slo.aspx", "https://portal.test/app/slo.aspx?" + query, query), new HttpResponse(new StringWriter()));

            var response = _authenticator.logOff(new CredentialsFromUser { Domain = "corp", UserName = "ana" }, SourceLogout.IdP, context);

            // Logout is expected to be true in both cases; only the status inside the answer
            // differs.
            Assert.True(response.Logout);
            if (!signedByIntruder)
            {
                // Checked only for a valid signature: exactly the one index named in the request
                // was removed.
                Assert.Equal(new[] { "_session1" }, _endedSessionIndexes);
            }
            Assert.StartsWith(IdpSloUrl + "?SAMLResponse=", response.RedirectUrl);
            string answerQuery = response.RedirectUrl.Substring(response.RedirectUrl.IndexOf('?') + 1);
            var answer = new XmlDocument();
            // The answer uses the same redirect encoding: base64 of raw DEFLATE data in
            // SAMLResponse.
            using (var inflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(HttpUtility.ParseQueryString(answerQuery)["SAMLResponse"])), CompressionMode.Decompress))
            {
                answer.Load(inflate);
            }
            Assert.Equal("_logout1", answer.DocumentElement.GetAttribute("InResponseTo"));
            Assert.Equal(status, ((XmlElement)answer.GetElementsByTagName("StatusCode", "urn:oasis:names:tc:SAML:2.0:protocol")[0]).GetAttribute("Value"));
            Assert.Equal("r1", HttpUtility.ParseQueryString(answerQuery)["RelayState"]);
        }

        /// <summary>
        /// Produces raw DEFLATE data (no zlib header) in base64, the form the HTTP-Redirect binding
        /// carries.
        /// </summary>
        private static string Deflate(string xml)
        {
            using (var compressed = new MemoryStream())
            {
                // leaveOpen is true so the MemoryStream survives; disposing the DeflateStream
                // flushes the final block, so ToArray must run after this using block closes.
                using (var deflate = new DeflateStream(compressed, CompressionMode.Compress, true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(xml);
                    deflate.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(compressed.ToArray());
            }
        }

        /// <summary>
        /// The service provider's certificate with its private key, as its PKCS#12 file gives it.
        /// </summary>
        private static X509Certificate2 WithPrivateKey(IdentityProvider.SigningKey key)
        {
            // BouncyCastle builds a PKCS#12 store holding the certificate and the RSA private key;
            // saving and reloading it yields an X509Certificate2 whose private key is attached.
            var store = new Pkcs12StoreBuilder().Build();
            var certificate = new X509CertificateEntry(DotNetUtilities.FromX509Certificate(key.Certificate));
            store.SetKeyEntry("sp", new AsymmetricKeyEntry(DotNetUtilities.GetRsaKeyPair(key.PrivateKey).Private), new[] { certificate });
            using (var pfx = new MemoryStream())
            {
                // The password only protects this in-memory round trip and is given again to the
                // load below.
                store.Save(pfx, "pwd".ToCharArray(), new SecureRandom());
                // Exportable keeps the loaded private key available for the signing and decryption
                // the authenticator does.
                return new X509Certificate2(pfx.ToArray(), "pwd", X509KeyStorageFlags.Exportable);
            }
        }

        private static HttpContext PostBack(string samlResponse)
        {
            // The POST binding carries the response as plain base64 (no deflate), URL-encoded here
            // because it sits in a form-encoded query string.
            string query = "SAMLResponse=" + HttpUtility.UrlEncode(Convert.ToBase64String(Encoding.UTF8.GetBytes(samlResponse)));
            return new HttpContext(new HttpRequest("acs.aspx", "https://portal.test/app/acs.aspx", query), new HttpResponse(new StringWriter()));
        }

        /// <summary>
        /// An IdP-initiated samlp:Response with one assertion about nameId, the assertion signed by
        /// the IdP and, with encrypt, encrypted for the service provider's certificate.
        /// </summary>
        private static string SamlResponse(string nameId, DateTime? notOnOrAfter = null, string status = null, bool encrypt = false)
        {
            // Timestamps are in UTC and second precision with a Z suffix, e.g.
            // "2024-01-01T10:00:00Z" for a UTC now at 10:00.
            string now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // The ID starts with "_" so it is a valid XML ID, and it is the target of the
            // signature reference below.
            string assertionId = "_" + Guid.NewGuid().ToString("N");
            // Whitespace is preserved so the document that is signed and the text later verified
            // canonicalize to the same bytes.
            var assertion = new XmlDocument { PreserveWhitespace = true };
            assertion.LoadXml(
                "<saml:Assertion xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\" ID=\"" + assertionId + "\" Version=\"2.0\" IssueInstant=\"" + now + "\">" +
                "<saml:Issuer>" + IdpEntityId + "</saml:Issuer>" +
                "<saml:Subject><saml:NameID Format=\"urn:oasis:names:tc:SAML:1.1:nameid-format:unspecified\">" + nameId + "</saml:NameID>" +
                "<saml:SubjectConfirmation Method=\"urn:oasis:names:tc:SAML:2.0:cm:bearer\"><saml:SubjectConfirmationData Recipient=\"" + SpUrl + "\"/></saml:SubjectConfirmation></saml:Subject>" +
                "<saml:Conditions NotBefore=\"" + DateTime.UtcNow.AddMinutes(-5).ToString("yyyy-MM-ddTHH:mm:ssZ") + "\" NotOnOrAfter=\"" + (notOnOrAfter ?? DateTime.UtcNow.AddHours(1)).ToString("yyyy-MM-ddTHH:mm:ssZ") + "\">" +
                "<saml:AudienceRestriction><saml:Audience>" + SpUrl + "</saml:Audience></saml:AudienceRestriction></saml:Conditions>" +
                "<saml:AuthnStatement AuthnInstant=\"" + now + "\" SessionIndex=\"_session1\"><saml:AuthnContext><saml:AuthnContextClassRef>urn:oasis:names:tc:SAML:2.0:ac:classes:PasswordProtectedTransport</saml:AuthnContextClassRef></saml:AuthnContext></saml:AuthnStatement>" +
                "</saml:Assertion>");

            // Signs with the IdP private key using RSA-SHA256 and exclusive canonicalization.
            var signedXml = new SignedXml(assertion) { SigningKey = IdpKey.Value.PrivateKey };
            signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
            signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
            var reference = new Reference("#" + assertionId) { DigestMethod = "http://www.w3.org/2001/04/xmlenc#sha256" };
            // The enveloped transform leaves the Signature element out of the digest, which is
            // needed because the signature is inserted inside the element it signs.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
            reference.AddTransform(new XmlDsigExcC14NTransform());
            signedXml.AddReference(reference);
            signedXml.ComputeSignature();
            // The Signature goes right after the first child, the Issuer, where the SAML assertion
            // schema places it.
            assertion.DocumentElement.InsertAfter(assertion.ImportNode(signedXml.GetXml(), true), assertion.DocumentElement.FirstChild);

            // OuterXml of the element after signing, so the Signature travels with the assertion.
            string assertionXml = assertion.DocumentElement.OuterXml;
            if (encrypt)
            {
                // A fresh AES-256 key encrypts the whole Assertion element (false means the
                // element, not just its content).
                using (var sessionKey = new RijndaelManaged { KeySize = 256 })
                {
                    var encryptedData = new EncryptedData
                    {
                        Type = EncryptedXml.XmlEncElementUrl,
                        EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncAES256Url),
                        CipherData = new CipherData(new EncryptedXml().EncryptData(assertion.DocumentElement, sessionKey, false))
                    };
                    // The AES key is wrapped with RSA-OAEP (true selects OAEP) under the service
                    // provider's public key and carried in an EncryptedKey inside KeyInfo.
                    encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(new EncryptedKey
                    {
                        EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncRSAOAEPUrl),
                        CipherData = new CipherData(EncryptedXml.EncryptKey(sessionKey.Key, (RSA)SpKey.Value.Certificate.PublicKey.Key, true))
                    }));
                    assertionXml = "<saml:EncryptedAssertion xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\">" + encryptedData.GetXml().OuterXml + "</saml:EncryptedAssertion>";
                }
            }

            // A non-null status adds a StatusMessage and drops the assertion, so a refused
            // response carries no assertion at all.
            return "<samlp:Response xmlns:samlp=\"urn:oasis:names:tc:SAML:2.0:protocol\" ID=\"_" + Guid.NewGuid().ToString("N") + "\" Version=\"2.0\" IssueInstant=\"" + now + "\">" +
                   "<saml:Issuer xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\">" + IdpEntityId + "</saml:Issuer>" +
                   "<samlp:Status><samlp:StatusCode Value=\"" + (status ?? "urn:oasis:names:tc:SAML:2.0:status:Success") + "\"/>" + (status != null ? "<samlp:StatusMessage>Denied</samlp:StatusMessage>" : "") + "</samlp:Status>" +
                   (status == null ? assertionXml : "") +
                   "</samlp:Response>";
        }
    }
}
