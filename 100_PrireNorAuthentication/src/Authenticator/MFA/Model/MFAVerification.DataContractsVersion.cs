/*
 * Maps one row of BAS_USER_MFA_VERIFICATION through EntityManager's DaEntity and DaField
 * attributes. The verification GUID, user GUID, username and domain are all flagged as key fields.
 * Public fields without attributes carry per-send settings, such as the cookie name, provider,
 * attempt limits and code validity, alongside the row.
 */
using PrireNor.Organization;
using EntityManager;
using LanguageExt;
using System;
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    [DaEntity("BAS_USER_MFA_VERIFICATION", DeactivateRowPolicy = DeactivateRowPolicy.Ignore)]
    public class MFAVerification
    {
        [DaField("VERI_GUID", KeyField = true)]
        public Guid guid { get; set; }

        [DaField("USER_GUID", KeyField = true)]
        public Guid guidUser { get; set; }

        [DaField("VERI_TOKEN")]
        public int verificationCode { get; set; }

        [DaField("VERI_ADDRESS")]
        public string to { get; set; }

        [DaField("VERI_FROM", has_Default: true, DefaultValue = "")]
        public string from { get; set; }

        [DaField("VERI_MFA_PROVIDER")]
        public string provider { get; set; }

        [DaField("VERI_DATE_SEND")]
        public DateTime creationDate { get; set; }

        [DaField("VERI_ATTEMPTS", has_Default: true, DefaultValue = "0")]
        public int attempts { get; set; }

        [DaField("USER_USERNAME", KeyField = true)]
        public string username { get; set; }

        [DaField("USER_DOMAIN", KeyField = true)]
        public string domain { get; set; }

        [DaField("USER_IDUSER")]
        public int idUser { get; set; }

        /// <summary>
        /// The fields from here on have no DaField attribute, so they hold settings beside the
        /// mapped columns rather than row data.
        /// </summary>
        public string bodyMessage;
        public string mfaCookieName;
        public string mfaCookieValue;
        public string mfaProvider;
        public int maxAttempts;
        public int timeAfterMaxAttempts;
        public int codeValidityTimeInMinutes;

        /// <summary>
        /// Sequence of settings shaped like the nested struct, which repeats the unmapped settings
        /// fields and adds from and provider.
        /// </summary>
        public IEnumerable<verificationResponse> response;

        public MFAVerification()
        {

        }

        public struct verificationResponse
        {
            public string bodyMessage;
            public string mfaCookieName;
            public string mfaProvider;
            public int maxAttempts;
            public int timeAfterMaxAttempts;
            public int codeValidityTimeInMinutes;
            public string from;
            public string provider;
        }
    }
}
