/*
 * Declares the MFA helpers. They validate the MFA cookie and an entered code, and check whether a
 * code may be sent for a given number of attempts. They also create and update the authentication
 * cookie, generate and store codes, return part of an email or phone number, and validate, match
 * and normalize cellphones.
 */
using PrireNor.Authentication.Authenticator.MFA.Model;
using PrireNor.Defs.Authentication;
using PrireNor.Organization;
using System.Web;

namespace PrireNor.Authentication.Authenticator.MFA.Utils
{
    public interface IMFAUtilities
    {
        /// <summary>
        /// mfaVerification is passed by reference, so an implementation can replace the caller's
        /// object as well as the returned response.
        /// </summary>
        ValidateMFACookieResponse ValidateMFACookie(
                                    HttpContext current, ref MFAVerification mfaVerification, string culture);

        void ResetVerifications(MFAVerification verification, HttpContext context);

        void CreateAuthenticationCookie(CredentialsFromUser parameters, HttpContext httpContext);

        ValidateCodeForMFAResponse ValidateCodeForMFA(MFAVerification mfaVerification, string culture);

        ValidateSendCodeResponse SendCodeValidation(string username, string domain, int attempts, HttpContext context, string culture);

        void UpdateAuthenticationCookie(string username, string domain, HttpContext context);

        string GenerateVerificationCode(int length = 6);

        void InsertVerification(MFAVerification mfaVerification);

        string GetPartOfEmail(string email);

        string GetPartOfNumber(string number);

        string ValidateUserCellphone(string cellphone, string culture);

        string GetFromNumberForUserCellphone(string cellphone, string culture);

        string NormalizeCellPhone(string cellphone);
    }
}
