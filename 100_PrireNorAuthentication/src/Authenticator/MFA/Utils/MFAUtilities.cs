/*
 * Manages the MFA step for a user and domain: stored verification codes, the verification cookie,
 * and SMS number handling. The cookie's "value" is an encrypted string built from the lowercased
 * domain and username plus every code currently stored for them. ValidateMFACookie rebuilds that
 * string and compares it, so the cookie only matches while the stored codes are the same as when
 * it was written. InsertVerification or any deletion therefore needs a following
 * UpdateAuthenticationCookie. SendCodeValidation enforces the attempt limit and its timed lockout,
 * ValidateCodeForMFA accepts any unexpired matching code, and ResetVerifications ends the flow by
 * expiring the cookie and deleting all codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authentication.Authenticator.MFA.DA;
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Authentication.Authenticator.MFA.Providers;
using PrireNor.Authentication.Util;
using PrireNor.Commons;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Authentication;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Configuration.Environment;
using System.Text;
using System.Security.Cryptography;
using Prirenor.Trace;
using PrireNor.Authentication.Options;
using System.Web;
using Environment = Prirenor.Metadata.Configuration.Environment.Environment;
using PrireNor.Log.ExceptionManagement.DA;
using PrireNor.Configuration;
using Newtonsoft.Json.Linq;
using PrireNor.Organization;

namespace PrireNor.Authentication.Authenticator.MFA.Utils
{
    public class MFAUtilities : IMFAUtilities
    {
        private readonly IMFAVerificationDA _mfaVerificationDA;
        private readonly IAuthenticationUtilities _util;
        private readonly IAuthenticationLogger _authenticationLogger;
        private readonly IMFAProviderTypesFactory _mfaProviderTypesFactory;
        private readonly IResourceCatalog _iResourceCatalog;
        /// <summary>
        /// Cookie that carries the encrypted verification value, plus the username and domain in
        /// clear so the value can be recomputed.
        /// </summary>
        public string AuthVerificationCookieName => PrirenorCookies.BZAUTHVER;
        /// <summary>
        /// Fetched again through _configurationManager on every use rather than cached in this
        /// object.
        /// </summary>
        private Environment _environment => _configurationManager.GetEnvironmentParams();
        private IConfigurationManager _configurationManager;

        public MFAUtilities(IMFAVerificationDA mfaVerificationDA,
            IAuthenticationUtilities util,
            IConfigurationManager configurationManager,
            IOptionsManager optionsManager,
            IMFAProviderTypesFactory mfaProviderTypesFactory,
            IResourceCatalog iResourceCatalog)
        {
            _mfaVerificationDA = mfaVerificationDA;
            _util = util;
            _configurationManager = configurationManager;
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
            _mfaProviderTypesFactory = mfaProviderTypesFactory;
            _iResourceCatalog = iResourceCatalog;
        }

        /// <summary>
        /// Writes a new cookie whose "value" reflects the codes stored at this moment. Set replaces
        /// any response cookie with the same name.
        /// </summary>
        public void CreateAuthenticationCookie(CredentialsFromUser parameters, HttpContext httpContext)
        {
            var encryptedValue = GetVerificationEncrypted(parameters.UserName, parameters.Domain);
            var cookiePrirenorVer = new HttpCookie(AuthVerificationCookieName);
            cookiePrirenorVer.Path = httpContext.Request.ApplicationPath;
            cookiePrirenorVer.Values.Add("value", encryptedValue);
            cookiePrirenorVer.Values.Add("username", parameters.UserName);
            cookiePrirenorVer.Values.Add("domain", parameters.Domain);
            _util.SetSecurityToCookie(cookiePrirenorVer, httpContext.Request, httpContext.Request.ApplicationPath);
            httpContext.Response.Cookies.Set(cookiePrirenorVer);
        }

        /// <summary>
        /// Expects the request to carry the verification cookie, because the cookie is used without
        /// a null check. Recomputes "value" from the current stored codes and sends the cookie
        /// back.
        /// </summary>
        public void UpdateAuthenticationCookie(string username, string domain, HttpContext context)
        {
            var encryptedValue = GetVerificationEncrypted(username, domain);
            var cookie = context.Request.Cookies.Get(AuthVerificationCookieName);
            // Removing first keeps a single "value" entry; Add alone would append a second value
            // under the same key.
            cookie.Values.Remove("value");
            cookie.Values.Add("value", encryptedValue);
            // Drops any response cookie of this name already queued, so only the updated one is
            // sent.
            context.Response.Cookies.Remove(cookie.Name);
            _util.SetSecurityToCookie(cookie, context.Request, context.Request.ApplicationPath);
            context.Response.Cookies.Add(cookie);
        }

        /// <summary>
        /// Allows a send while fewer than attempts codes are stored. At or above the limit, an
        /// elapsed lockout deletes all records and allows the send; otherwise users are notified
        /// and an error is returned. Example: attempts 3, three codes stored, newest 5 minutes old,
        /// lockout 10 minutes gives an error. At 12 minutes the records are cleared and Success is
        /// true.
        /// </summary>
        public ValidateSendCodeResponse SendCodeValidation(string username, string domain, int attempts, HttpContext context, string culture)
        {
            var response = new ValidateSendCodeResponse();
            try
            {
                var verifications = _mfaVerificationDA.GetMFAVerificationsByUser(username, domain);
                if (verifications.Count >= attempts)
                {
                    if (CanUnlockSendCode(verifications, username, domain))
                    {
                        // Clearing every code restarts the count at zero, and also changes the
                        // value the cookie must match.
                        _mfaVerificationDA.DeleteMFAVerificationByUser(username, domain);
                        response.Success = true;
                    }
                    else
                    {
                        // Runs on every refused request during the lockout, not only the first
                        // one.
                        SendMaxAttemptsNotification(username, domain, context, culture);
                        response.ErrorMessage = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-number-greater-number");
                    }
                }
                else
                {
                    response.Success = true;
                }
            }
            catch (DataAccessException e)
            {
                // Only data access failures become a message; any other exception reaches the
                // caller.
                response.ErrorMessage = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-validating-code-sent");
            }

            return response;
        }

        /// <summary>
        /// Compares against all stored codes for the user, so any earlier code that is still
        /// unexpired also passes.
        /// </summary>
        public ValidateCodeForMFAResponse ValidateCodeForMFA(MFAVerification mfaVerification, string culture)
        {
            var validationResponse = new ValidateCodeForMFAResponse();
            try
            {
                var verifications = _mfaVerificationDA.GetMFAVerificationsByUser(mfaVerification.Username, mfaVerification.Domain);
                // A code is accepted up to and including its exact expiry tick.
                validationResponse.Success = verifications.Where(x => x.Code == mfaVerification.Code
                                                        &&
                                                        x.ValidUntilUTC >= DateTime.UtcNow.Ticks).Count() > 0;
            }
            catch (DataAccessException e)
            {
                validationResponse.ErrorMessage = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-db-code-valid");
            }
            return validationResponse;
        }

        /// <summary>
        /// Expects the cookie in the request. Expires it and deletes every stored code, which also
        /// resets the attempt count.
        /// </summary>
        public void ResetVerifications(MFAVerification verification, HttpContext context)
        {
            var cookie = context.Request.Cookies.Get(AuthVerificationCookieName);
            // A date two days in the past makes the browser discard the cookie.
            _util.SetCookieExpiresValue(cookie, DateTime.UtcNow.AddDays(-2), context.Request);
            context.Response.Cookies.Remove(cookie.Name);
            context.Response.Cookies.Add(cookie);
            _mfaVerificationDA.DeleteMFAVerificationByUser(verification.Username, verification.Domain);
        }

        /// <summary>
        /// Fills the caller's mfaVerification, which must not be null, with the username and domain
        /// from the cookie before the check. The caller gets them even when an error is returned.
        /// </summary>
        public ValidateMFACookieResponse ValidateMFACookie(HttpContext current, ref MFAVerification mfaVerification, string culture)
        {
            _authenticationLogger.TraceInfo("START: ValidateMFACookie");
            var response = new ValidateMFACookieResponse(); ;
            try
            {
                var cookieAuthVerification = current.Request.Cookies.Get(AuthVerificationCookieName);
                if (cookieAuthVerification != null)
                {
                    mfaVerification.Username = cookieAuthVerification.Values.Get("username");
                    mfaVerification.Domain = cookieAuthVerification.Values.Get("domain");
                    var encryptedValue = GetVerificationEncrypted(mfaVerification.Username, mfaVerification.Domain);
                    // A cookie issued before codes were added or deleted fails here unless
                    // UpdateAuthenticationCookie ran afterwards.
                    if (cookieAuthVerification.Values.Get("value") != encryptedValue)
                    {
                        response.Error = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-invalid-auth-cookie");
                    }
                    else
                    {
                        response.Success = true;
                    }
                }
                else
                {
                    response.Error = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-cookie-not-exists");
                }
            }
            catch (DataAccessException e)
            {
                // A DataAccessException can come from the code lookup inside
                // GetVerificationEncrypted.
                response.Error = _iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-validating-cookie");
            }

            _authenticationLogger.TraceInfo("END: ValidateMFACookie");
            return response;
        }

        /// <summary>
        /// Each character comes from a fresh 4-byte cryptographic random uint taken mod 10 as an
        /// index into the digit string. Example: 4000000007 % 10 = 7, and index 7 is '8'. A length
        /// of 0 or less yields an empty string.
        /// </summary>
        public string GenerateVerificationCode(int length = 6)
        {
            var result = new StringBuilder();
            using (var randomg = new RNGCryptoServiceProvider())
            {
                var uint32Buffer = new byte[4];
                // The post-decrement makes the loop run exactly length times.
                while (length-- > 0)
                {
                    randomg.GetBytes(uint32Buffer);
                    var num = BitConverter.ToUInt32(uint32Buffer, 0);
                    result.Append("1234567890"[(int)(num % (uint)"1234567890".Length)]);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Adding a record changes what GetVerificationEncrypted produces, so the cookie must be
        /// refreshed before ValidateMFACookie will match.
        /// </summary>
        public void InsertVerification(MFAVerification mfaVerification)
        {
            _mfaVerificationDA.InsertMFAVerification(mfaVerification);
        }

        public string GetPartOfEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return string.Empty;
            }
            var splitEmail = email.Split('@');
            var user = splitEmail[0];
            var domain = splitEmail[1];
            var userLength = user.Length;
            string result;
            if (userLength > 3)
            {
                result = user.Substring(userLength - 3);
            }
            else
            {
                result = user;
            }

            return "**********" + result + "@" + domain;
        }

        /// <summary>
        /// Keeps the last four characters: "+15551234567" becomes "**********4567", while "123"
        /// becomes "**********123".
        /// </summary>
        public string GetPartOfNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return string.Empty;
            }
            var numberLegth = number.Length;
            string splitNumber;
            if (numberLegth > 4)
            {
                splitNumber = number.Substring(numberLegth - 4);
            }
            else
            {
                splitNumber = number;
            }

            return "**********" + splitNumber;
        }

        /// <summary>
        /// Adds the configured default country code when no leading '+' remains after normalizing.
        /// Throws a localized exception if the result still lacks '+'. Example: "(555) 123-4567"
        /// with default "+1" gives "+15551234567".
        /// </summary>
        public string ValidateUserCellphone(string cellphone, string culture)
        {
            cellphone = NormalizeCellPhone(cellphone);
            if (!cellphone.StartsWith("+"))
            {
                cellphone = _environment.Params.SmsDefaultCountryCode + cellphone;
                if (!cellphone.StartsWith("+"))
                {
                    throw new Exception(_iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-invalid-country-code"));
                }
            }

            return cellphone;
        }

        /// <summary>
        /// Parses the configured sender list on every call. Matching is a plain prefix test, so the
        /// cellphone should already be in the "+country" form that ValidateUserCellphone returns.
        /// </summary>
        public string GetFromNumberForUserCellphone(string cellphone, string culture)
        {
            var fromNumbers = CastFromNumbers(_environment.Params.SmsTwilioFromNumbers);
            var fromNumber = GetAssociatedFromNumber(cellphone, fromNumbers, culture);
            return fromNumber;
        }

        public string NormalizeCellPhone(string cellphone)
        {
            // Keeps only '+' and digits, wherever they appear: "+1 (555) 123-4567" becomes
            // "+15551234567".
            cellphone = new string(cellphone.Where(c => c == '+' || char.IsDigit(c)).ToArray());
            // Rewrites the international "00" prefix as '+': "0044207" becomes "+44207". A bare
            // "00" stays unchanged because the length must exceed 2.
            cellphone = cellphone.StartsWith("00") && cellphone.Length > 2 ? "+" + cellphone.Substring(2) : cellphone;
            return cellphone;
        }

        private string GetVerificationEncrypted(string userName, string domain)
        {
            var verificationValue = domain.Trim().ToLower() + "\\" + userName.Trim().ToLower();
            var authVerifications = _mfaVerificationDA.GetMFAVerificationsByUser(userName, domain);
            foreach (var authVerification in authVerifications)
            {
                // verificationValue is never empty here, since it starts with the domain and a
                // backslash, so every code gets a leading space.
                verificationValue += string.IsNullOrEmpty(verificationValue)? authVerification.Code: " " + authVerification.Code;
            }

            // Strips the encryption type prefix so only the ciphertext goes into the cookie.
            return Encryption.EncryptString(verificationValue, ECryptType.CRYPT_2_PRIRENOR).Replace("CRYPT.2.PRIRENOR:", "");
        }

        /// <summary>
        /// Expects an array of objects with "number", "isDefault" and "countryCodesTo". Example:
        /// [{"number":"+15550100","isDefault":true,"countryCodesTo":[{"countryCode":"+1","countryName":"US"}]}].
        /// A missing key makes the indexer return null and the ToString call then throws.
        /// </summary>
        private List<SMSFromNumber> CastFromNumbers(string json)
        {
            var arrayToken = JArray.Parse(json);
            var fromNumbers = new List<SMSFromNumber>();
            foreach (var item in arrayToken.Children())
            {
                var fromNumber = new SMSFromNumber();
                fromNumber.number = item["number"].ToString();
                fromNumber.isDefault = bool.Parse(item["isDefault"].ToString());
                fromNumber.countryCodesTo = CastCountryCodes(item["countryCodesTo"]);
                fromNumbers.Add(fromNumber);
            }

            return fromNumbers;
        }

        private List<CountryCode> CastCountryCodes(JToken jsonCountryCodes)
        {
            var countryCodes = new List<CountryCode>();
            foreach (var item in jsonCountryCodes.Children())
            {
                countryCodes.Add(new CountryCode { countryCode = item["countryCode"].ToString(), countryName = item["countryName"].ToString() });
            }

            return countryCodes;
        }

        /// <summary>
        /// The first sender in configuration order with a matching prefix wins. Example: for
        /// "+447700900123", a sender listing "+44" is chosen over one listing only "+1". With no
        /// match, the first isDefault entry is used; with none, a localized exception is thrown.
        /// The chosen number is normalized, so spacing in the configuration is removed.
        /// </summary>
        private string GetAssociatedFromNumber(string cellphone, List<SMSFromNumber> fromNumbers, string culture)
        {
            var fromNumber = string.Empty;
            foreach (var currentFromNumber in fromNumbers)
            {
                if (currentFromNumber.countryCodesTo.Where(x => cellphone.StartsWith(x.countryCode, StringComparison.InvariantCulture)).Count() > 0)
                {
                    fromNumber = currentFromNumber.number;
                    break;
                }
            }

            if (string.IsNullOrEmpty(fromNumber))
            {
                var defaultNumber = fromNumbers.Where(x => x.isDefault);
                if (defaultNumber.Count() > 0)
                {
                    fromNumber = defaultNumber.First().number;
                }
                else
                {
                    throw new Exception(_iResourceCatalog.GetResource(culture, "workportal-login-multifactor-error-no-default-number"));
                }
            }

            return NormalizeCellPhone(fromNumber);
        }

        /// <summary>
        /// The lockout runs from the newest code's timestamp: the configured
        /// SmsTimeAfterMaxAttempts if positive, otherwise 10 minutes. Example: newest code at 10:00
        /// with a 10-minute limit allows sending again from 10:10. First() needs at least one
        /// record.
        /// </summary>
        private bool CanUnlockSendCode(List<MFAVerification> verifications, string username, string domain)
        {
            verifications = verifications.OrderByDescending(x => x.TimeStampUTC).ToList();
            var totalTimeInMinutes = _environment.Params.SmsTimeAfterMaxAttempts > 0 ? _environment.Params.SmsTimeAfterMaxAttempts : MFADefaultConstants.TIME_AFTER_MAX_ATTEMPS;
            // The stored ticks are read straight into a DateTime; only Ticks are compared with
            // UtcNow.Ticks, so no time zone conversion takes place.
            var validTime = new DateTime(verifications.First().TimeStampUTC).AddMinutes(totalTimeInMinutes);
            return DateTime.UtcNow.Ticks >= validTime.Ticks;
        }

        /// <summary>
        /// Every value of MFATypes gets its provider from the factory, and each is asked to send
        /// the max-attempts notice to the user.
        /// </summary>
        private void SendMaxAttemptsNotification(string username, string domain, HttpContext context, string culture)
        {
            var entityUser = _util.GetUserForAuthentication(domain, username);
            foreach (var mfaType in (MFATypes[])Enum.GetValues(typeof(MFATypes)))
            {
                _mfaProviderTypesFactory.GetInstance(mfaType).MFASendMaxAttemptsNotification(entityUser, context, culture);
            }

            _mfaProviderTypesFactory.GetInstance(MFATypes.EMAIL);
            _mfaProviderTypesFactory.GetInstance(MFATypes.SMS);
        }
    }
}
