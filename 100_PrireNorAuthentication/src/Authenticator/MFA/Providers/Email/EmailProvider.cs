/*
 * Builds, records and sends multifactor-authentication emails. MFASave creates a verification
 * record with a six-character code and an expiry, then stores it through IMFAUtilities. MFASend
 * takes that record, puts its code and user name into a localized template and sends it through
 * the SMTP sender picked in the constructor. MFASendMaxAttemptsNotification emails a lock notice
 * that carries a link to the application. Environment parameters are read once per instance, and
 * MFASend relies on a record that MFASave has already filled.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using Prirenor.Injection.Attributes;
using PrireNor.Organization;
using PrireNor.Configuration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.UtilCommon;
using System;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email
{
    
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class EmailProvider : IMFAProviderTypes
    {
        private readonly IMFAEmailVerify _mfaEmailVerify;
        private readonly IMFAUtilities _mfaUtilities;
        private Prirenor.Metadata.Configuration.Environment.Environment _environment;
        private IResourceCatalog _iResourceCatalog;
        

        public EmailProvider(
            IEmailSubTypesFactory emailSubTypesFactory,
            IMFAUtilities mfaUtilities,
            IConfigurationManager configurationManager,
            IResourceCatalog iResourceCatalog)
        {
           // The factory is always asked for the SMTPServer entry, so every email from this
           // provider goes through SMTP delivery.
           _mfaEmailVerify = emailSubTypesFactory.GetInstance(MFA.Model.EmailTypes.SMTPServer);  
           _mfaUtilities = mfaUtilities;
           // Parameters are read once here, so a configuration change is only seen by provider
           // instances built after it.
           _environment = configurationManager.GetEnvironmentParams();
            _iResourceCatalog = iResourceCatalog;
        }
        /// <summary>
        /// Success is whatever the sender reports. Message holds the part of the recipient address
        /// that GetPartOfEmail returns, but only when sending succeeded; otherwise it stays empty.
        /// </summary>
        public SendMessageResponse MFASend(MFAVerification mfaVerification, string culture)
        {
            var emailMessage = new EmailMessage()
            {
                Email_To = mfaVerification.VerificationTo, //user.Email
                Email_Subject = "Prirenor Multifactor Authentication",
                Email_Message = GetTemplateEmail(mfaVerification.Username, mfaVerification.Code, culture),

            };

            var response = new SendMessageResponse()
            {
                Success = _mfaEmailVerify.SendEmail(emailMessage),
                Message = string.Empty
            };

            // This is set after the initializer because it depends on the Success value that the
            // send produced.
            response.Message = response.Success ? _mfaUtilities.GetPartOfEmail(mfaVerification.VerificationTo) : string.Empty;

            return response;
        }

        public MFAVerification MFASave(CUser user, string culture)
        {
            // A setting of zero or less falls back to the default constant. For example, a setting
            // of 10 gives a code that expires 10 minutes after creation. The SMS validity setting
            // is shared with email codes.
            var codeValidity = _environment.Params.SmsCodeValidityTimeInMinutes > 0 ? _environment.Params.SmsCodeValidityTimeInMinutes : MFADefaultConstants.CODE_VALIDITY_TIME_IN_MINUTES;
            var verification = new MFAVerification();

            verification.Id = Guid.NewGuid();
            // The argument sets the code length that the utility generates, here 6.
            verification.Code = _mfaUtilities.GenerateVerificationCode(6);
            // Both times are UTC DateTime ticks, in 100-nanosecond units. UtcNow is read twice, so
            // ValidUntilUTC is measured from a slightly later instant than TimeStampUTC.
            verification.TimeStampUTC = DateTime.UtcNow.Ticks;

            verification.ValidUntilUTC = DateTime.UtcNow.AddMinutes(codeValidity).Ticks;
            verification.WasUSed = false;
            verification.VerificationTo = user.Email;
            verification.Username = user.UserName;
            verification.Domain = user.Domain;
            verification.GuidUser = user.UserGuid;

            // The record is stored before it is returned, so a later check can find it. If the
            // insert throws, no verification reaches the caller.
            _mfaUtilities.InsertVerification(verification);
            return verification;
        }

        /// <summary>
        /// The texts use the culture from the user's own getUserCulture. On success, Message holds
        /// a localized notice instead of part of the address.
        /// </summary>
        public SendMessageResponse MFASendMaxAttemptsNotification(CUser user, HttpContext context, string culture)
        {
            // The lock duration uses the same fallback rule as the code validity, zero or less
            // giving the default. The number is put into the email as plain text.
            var timeAfterMaxAttempts = _environment.Params.SmsTimeAfterMaxAttempts > 0 ? _environment.Params.SmsTimeAfterMaxAttempts : MFADefaultConstants.TIME_AFTER_MAX_ATTEMPS;

            // The URL comes from the current HTTP request and fills the {EXP_LINKBLOCKED}
            // placeholder.
            var applicationUrl = AuthenticationTools.GetFullApplicationUrl(context);
 
            var emailMessage = new EmailMessage()
            {
                Email_To = user.Email,
                Email_Subject = "Prirenor Multifactor Authentication",
                Email_Message = GetTemplateEmailForNotification(user.UserName, applicationUrl, timeAfterMaxAttempts.ToString(), user.getUserCulture().Name)
            };

            var response = new SendMessageResponse()
            {
                Success = _mfaEmailVerify.SendEmail(emailMessage),
                Message = string.Empty
            };

            response.Message = response.Success ? _iResourceCatalog.GetResource( user.getUserCulture().Name, "workportal-login-multifactor-error-sending-max-attempts") : string.Empty;
            return response;
        }
        /// <summary>
        /// Loads the raw template from CResources and replaces placeholder tokens one after
        /// another. string.Replace changes every occurrence of a token, and a token that is absent
        /// leaves the text unchanged. The year comes from local time, not UTC.
        /// </summary>
        private string GetTemplateEmail(string userName, string code, string culture)
        {
            var template = CResources.GetResourceString("MFA_Email_SendCode", "MFA_Email_SendCode");

            return template.Replace("{EXP_WE_GLAD}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-we-glad")) 
                .Replace("{EXP_USER}", userName) 
                .Replace("{EXP_ENTER_CODE}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-message-verify-code"))
                .Replace("{EXP_NUMBER}", code) 
                .Replace("{EXP_UNMONITORED}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-text-unmonitored"))
                .Replace("{EXP_NOT_REPLY}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-not-reply"))
                .Replace("{EXP_THANK_YOU}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-thank-you"))
                .Replace("{EXP_BIZ_TEAM}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-prirenor-team")) 
                .Replace("{EXP_PRIVACY}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-privacy-policy")) 
                .Replace("{YEAR}", DateTime.Now.Year.ToString()) 
                .Replace("{EXP_RIGHTS}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-rights-reserved")) 
                .Replace("{EXP_POLICY_LINK}", "https://www.vendor.example/en/privacy-policy"); 

        }

        /// <summary>
        /// Two resource strings are run through string.Format: the greeting gets the user name and
        /// the max-submissions text gets the lock time. A resource without {0} simply drops the
        /// argument, and one with malformed braces throws FormatException.
        /// </summary>
        private string GetTemplateEmailForNotification(string userName, string urlProject, string lockTime, string culture)
        {
            var template  = CResources.GetResourceString("MFA_Email_Notification", "MFA_Email_Notification");

            return template.Replace("{EXP_HELLO}", string.Format(_iResourceCatalog.GetResource(culture, "workportal-login-multifactor-hello"), userName))
                .Replace("{EXP_MAX_SUDMISSIONS}", string.Format(_iResourceCatalog.GetResource(culture, "workportal-login-multifactor-max-submissions-email"), lockTime))
                .Replace("{EXP_WORKSPACE}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-your-workspace"))
                .Replace("{EXP_LINKBLOCKED}", urlProject) 
                .Replace("{EXP_UNMONITORED}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-text-unmonitored")) 
                .Replace("{EXP_NOT_REPLY}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-not-reply")) 
                .Replace("{EXP_THANK_YOU}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-thank-you")) 
                .Replace("{EXP_BIZ_TEAM}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-prirenor-team")) 
                .Replace("{EXP_PRIVACY}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-privacy-policy")) 
                .Replace("{YEAR}", DateTime.Now.Year.ToString()) 
                .Replace("{EXP_RIGHTS}", _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-rights-reserved")) 
                .Replace("{EXP_POLICY_LINK}", "https://www.vendor.example/en/privacy-policy"); 
        }
    }
}
