/*
 * Delivers MFA codes by SMS. MFASave validates the user's cellphone, picks a sender number, and
 * builds and stores a verification record with a generated code and an expiry. MFASend formats
 * that record's code into a localized message and passes it to the SMS gateway named by
 * SmsPrincipalProvider. MFASendMaxAttemptsNotification sends a lockout notice holding the
 * application URL, shortened so the message fits SMS_CHAR_LIMIT. The gateway is resolved through
 * ISMSSubTypesFactory on each send, and an unparseable gateway name throws.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Utils;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using PrireNor.Configuration;
using PrireNor.Organization;
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.SMS
{
    /// <summary>
    /// SMSprovider
    /// </summary>
    public class SMSProvider : IMFAProviderTypes
    {
        /// <summary>
        /// _mfaUtilities
        /// </summary>
        private IMFAUtilities _mfaUtilities;
        /// <summary>
        /// _smsSubTypesFactory
        /// </summary>
        private ISMSSubTypesFactory _smsSubTypesFactory;
        /// <summary>
        /// _iResourceCatalog
        /// </summary>
        private IResourceCatalog _iResourceCatalog;
        /// <summary>
        /// _environment
        /// </summary>
        private Prirenor.Metadata.Configuration.Environment.Environment _environment;

        /// <summary>
        /// Maximum length of the max-attempts notification; only GetMaxAttemptsNotificationBody
        /// applies it.
        /// </summary>
        private readonly int SMS_CHAR_LIMIT = 140;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="smsSubTypesFactory"></param>
        /// <param name="configurationManager"></param>
        /// <param name="mfaUtilities"></param>
        /// <param name="iResourceCatalog"></param>
        public SMSProvider(
            ISMSSubTypesFactory smsSubTypesFactory,
            IConfigurationManager configurationManager,
            IMFAUtilities mfaUtilities,
            IResourceCatalog iResourceCatalog
            )
        {
            _smsSubTypesFactory = smsSubTypesFactory;
            // Environment parameters supply the gateway name, code validity and lock time, and are
            // read once here.
            _environment = configurationManager.GetEnvironmentParams();
            _mfaUtilities = mfaUtilities;
            _iResourceCatalog = iResourceCatalog;
        }
        /// <summary>
        /// Send SMS
        /// </summary>
        /// <param name="mfaVerification"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public SendMessageResponse MFASend(MFAVerification mfaVerification, string culture)
        {
            // Resolved on each send; an unparseable SmsPrincipalProvider throws here, and
            // MFAService's catch turns that into an error message.
            IMFASMSVerify smsProvider = GetInstanceProvider(_environment.Params.SmsPrincipalProvider);
            string body = GetCodeBody(mfaVerification.Code, culture);
            // Sender first, recipient second, taken from the record that MFASave filled.
            return smsProvider.SendSMS(mfaVerification.VerificationFrom, mfaVerification.VerificationTo, body);
        }
        /// <summary>
        /// Save SMS to be sent
        /// </summary>
        /// <param name="user"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public MFAVerification MFASave(CUser user, string culture)
        {
            // The cellphone is validated with the caller's culture, and the returned value becomes
            // the recipient.
            string toNumber = _mfaUtilities.ValidateUserCellphone(user.UserPreferences.ContactCell, culture);
            // The sender number is chosen based on the validated recipient number.
            string fromNumber = _mfaUtilities.GetFromNumberForUserCellphone(toNumber, culture);
            // A zero or negative setting falls back to the default; with a setting of 10,
            // ValidUntilUTC lies ten minutes after now.
            int codeValidityTimeInMinutes = _environment.Params.SmsCodeValidityTimeInMinutes > 0 ?
                    _environment.Params.SmsCodeValidityTimeInMinutes : MFADefaultConstants.CODE_VALIDITY_TIME_IN_MINUTES;
            // Times are stored as UTC ticks; WasUSed starts false for the new code.
            MFAVerification mfaVerification = new MFAVerification()
            {
                Id = Guid.NewGuid(),
                Code = _mfaUtilities.GenerateVerificationCode(6),
                TimeStampUTC = DateTime.UtcNow.Ticks,
                ValidUntilUTC = DateTime.UtcNow.AddMinutes(codeValidityTimeInMinutes).Ticks,
                WasUSed = false,
                VerificationTo = toNumber,
                VerificationFrom = fromNumber,
                Username = user.UserName,
                Domain = user.Domain,
                GuidUser = user.UserGuid
            };
            // Stored before it is returned so the record exists before MFASend delivers its code.
            _mfaUtilities.InsertVerification(mfaVerification);
            return mfaVerification;
        }
        /// <summary>
        /// Send notification SMS when max posible attempts are exceeded
        /// </summary>
        /// <param name="user"></param>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public SendMessageResponse MFASendMaxAttemptsNotification(CUser user, HttpContext context, string culture)
        {
            // Lock time in the same fallback style: zero or less uses
            // MFADefaultConstants.TIME_AFTER_MAX_ATTEMPS, and its string form is inserted into the
            // message.
            int lockTime = _environment.Params.SmsTimeAfterMaxAttempts > 0 ? _environment.Params.SmsTimeAfterMaxAttempts : MFADefaultConstants.TIME_AFTER_MAX_ATTEMPS;
            IMFASMSVerify smsProvider = GetInstanceProvider(_environment.Params.SmsPrincipalProvider);
            string toNumber = _mfaUtilities.ValidateUserCellphone(user.UserPreferences.ContactCell, culture);
            string fromNumber = _mfaUtilities.GetFromNumberForUserCellphone(toNumber, culture);
            // The body uses the user's own culture, while cellphone validation above uses the
            // culture parameter.
            var body = GetMaxAttemptsNotificationBody(context, lockTime.ToString(), user.getUserCulture().Name);
            return smsProvider.SendSMS(fromNumber, toNumber, body);
        }
        /// <summary>
        /// Get instance of provider implementation
        /// </summary>
        /// <param name="subType"></param>
        /// <returns></returns>
        private IMFASMSVerify GetInstanceProvider(string subType)
        {
            // Case-insensitive, so "twilio" matches SMSTypes.Twilio.
            if (Enum.TryParse<SMSTypes>(subType, true, out SMSTypes type))
            {
                return _smsSubTypesFactory.GetInstance(type);
            }
            // Unlike MFAService's lookup, an unparseable name throws instead of returning null.
            throw new Exception("Provider not support"
            );
        }
        /// <summary>
        /// Get code body
        /// </summary>
        /// <param name="code">5sr78yg</param>
        /// <returns></returns>
        private string GetCodeBody(string code, string culture)
        {
            // The {0} placeholder in the resource text receives the code.
            return string.Format(_iResourceCatalog.GetResource(culture, "workportal-login-multifactor-verify-code-sms", "{0} is your Prirenor verification code for login."), code);
        }

        /// <summary>
        /// Gets the body for the notification in case the max attempts were surpassed
        /// </summary>
        /// <param name="context">Http context used to get the url</param>
        /// <param name="lockTime">Time in which the account will be locked</param>
        /// <returns>Body message for the SMS notification</returns>
        private string GetMaxAttemptsNotificationBody(HttpContext context, string lockTime, string culture)
        {
            // The resource text is formatted with {0} as the application URL and {1} as the lock
            // time.
            string body = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-max-submissions-sms"); 
            string url = AuthenticationTools.GetFullApplicationUrl(context);
            string message = string.Format(body, url, lockTime);
            if(message.Length > SMS_CHAR_LIMIT)
            {
                // The scheme is escaped so it matches literally, and the count of 1 removes only
                // its first occurrence in the URL.
                Regex regex = new Regex(Regex.Escape(context.Request.Url.Scheme));
                url = regex.Replace(url, string.Empty, 1);
                // Removes every "://" left after the scheme is gone.
                url = url.Replace("://", string.Empty);
                message = string.Format(body, url, lockTime);
                if(message.Length > SMS_CHAR_LIMIT)
                {
                    // The overflow is taken entirely from the end of the URL, so the message lands
                    // exactly at SMS_CHAR_LIMIT.
                    int passedChars = message.Length - SMS_CHAR_LIMIT;
                    url = url.Substring(0, url.Length - passedChars);
                    message = string.Format(body, url, lockTime);
                }
            }
            return message;
        }
    }
}
