using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using PrireNor.Saml2.Constants;
using PrireNor.Saml2.Exceptions;
using PrireNor.Saml2.Schema.Core;
using PrireNor.Saml2.Security;

namespace PrireNor.Saml2.ProtocolMessage
{
    /// <summary>
    /// A saml:Assertion received from the IdP: its ID, the Subject's NameID, the Conditions and
    /// the SessionIndex of its AuthnStatement. Times are UTC.
    /// </summary>
    public class Saml2Assertion
    {
        private readonly XmlElement _element;

        /// <summary>
        /// Reads the assertion and refuses one that is not valid yet (Conditions NotBefore in the
        /// future). With trustedSigners its signature must verify against one of them; with
        /// verifyAudience its AudienceRestriction must name one of the audiences.
        /// </summary>
        public Saml2Assertion(XmlElement assertion, IEnumerable<AsymmetricAlgorithm> trustedSigners, bool verifyAudience, List<string> audiences)
        {
            _element = assertion;
            Id = assertion.GetAttribute("ID");

            XmlElement subject = Child(assertion, "Subject");
            XmlElement nameId = subject != null ? Child(subject, "NameID") : null;
            if (nameId != null)
            {
                Subject = new NameID { Value = nameId.InnerText, Format = nameId.HasAttribute("Format") ? nameId.GetAttribute("Format") : null };
            }

            // The bearer confirmation's NotOnOrAfter bounds the time the assertion may be used.
            XmlElement confirmationData = subject != null ? subject.GetElementsByTagName("SubjectConfirmationData", Saml2Constants.Assertion).OfType<XmlElement>().FirstOrDefault() : null;
            DateTime? confirmationNotOnOrAfter = confirmationData != null ? ReadTime(confirmationData, "NotOnOrAfter") : null;

            XmlElement conditions = Child(assertion, "Conditions");
            if (conditions != null)
            {
                Conditions = new Conditions
                {
                    NotBefore = ReadTime(conditions, "NotBefore"),
                    NotOnOrAfter = ReadTime(conditions, "NotOnOrAfter"),
                    OneTimeUse = Child(conditions, "OneTimeUse") != null,
                    Audiences = conditions.GetElementsByTagName("Audience", Saml2Constants.Assertion).OfType<XmlElement>().Select(a => a.InnerText.Trim()).ToList()
                };
            }

            XmlElement authnStatement = Child(assertion, "AuthnStatement");
            if (authnStatement != null && authnStatement.HasAttribute("SessionIndex"))
            {
                SessionIndex = authnStatement.GetAttribute("SessionIndex");
            }

            DateTime notOnOrAfter = DateTime.MaxValue;
            if (Conditions != null && Conditions.NotOnOrAfter.HasValue)
            {
                notOnOrAfter = Conditions.NotOnOrAfter.Value;
            }
            if (confirmationNotOnOrAfter.HasValue && confirmationNotOnOrAfter.Value < notOnOrAfter)
            {
                notOnOrAfter = confirmationNotOnOrAfter.Value;
            }
            NotOnOrAfter = notOnOrAfter;

            if (Conditions != null && Conditions.NotBefore.HasValue && Conditions.NotBefore.Value > DateTime.UtcNow)
            {
                throw new Saml2GenericException("The assertion is not valid before " + Conditions.NotBefore.Value.ToString(Saml2Constants.DateTimeFormat, CultureInfo.InvariantCulture) + ".");
            }

            if (verifyAudience && (Conditions == null || !Conditions.Audiences.Any(audiences.Contains)))
            {
                throw new Saml2GenericException("The assertion is not intended for this service provider (audience restriction).");
            }

            if (trustedSigners != null && !CheckSignature(trustedSigners))
            {
                throw new Saml2AssertionSignatureCouldNotBeVerifiedException();
            }
        }

        public string Id { get; private set; }

        /// <summary>
        /// The Subject's NameID; null when the subject has none.
        /// </summary>
        public NameID Subject { get; private set; }

        /// <summary>
        /// Null when the assertion has no Conditions.
        /// </summary>
        public Conditions Conditions { get; private set; }

        public string SessionIndex { get; private set; }

        /// <summary>
        /// The end of the assertion's use: the earlier of Conditions NotOnOrAfter and the subject
        /// confirmation's NotOnOrAfter; DateTime.MaxValue when it gives neither.
        /// </summary>
        public DateTime NotOnOrAfter { get; private set; }

        public bool IsOneTimeUse
        {
            get { return Conditions != null && Conditions.OneTimeUse; }
        }

        public bool IsExpired()
        {
            return DateTime.UtcNow >= NotOnOrAfter;
        }

        /// <summary>
        /// True when the assertion itself is signed by one of the keys; an unsigned assertion is
        /// refused.
        /// </summary>
        public bool CheckSignature(IEnumerable<AsymmetricAlgorithm> trustedSigners)
        {
            return XmlSignatureUtils.CheckSignature(_element, trustedSigners);
        }

        private static XmlElement Child(XmlElement parent, string localName)
        {
            return parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == localName && e.NamespaceURI == Saml2Constants.Assertion);
        }

        private static DateTime? ReadTime(XmlElement element, string attribute)
        {
            if (!element.HasAttribute(attribute))
            {
                return null;
            }

            return XmlConvert.ToDateTime(element.GetAttribute(attribute), XmlDateTimeSerializationMode.Utc);
        }
    }
}
