/*
 * Holds the result objects that MFA operations return: for sending a code, checking whether a send
 * is allowed, validating the MFA cookie and validating an entered code. Each is a mutable class of
 * public fields set through its constructors. The success and flag fields start false and the
 * message fields start empty until a constructor overwrites them.
 */
using System.Collections.Generic;

namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class SendMessageResponse
    {
        public bool success = false;
        public string message = "";
        public int maxAttempsCount;

        public SendMessageResponse(bool success, string message)
        {
            this.success = success;
            this.message = message;
        }

        /// <summary>
        /// The two-argument overload above leaves maxAttempsCount at 0; use this one when the
        /// attempt limit must reach the caller.
        /// </summary>
        public SendMessageResponse(bool success, string message, int maxAttempsCount)
        {
            this.success = success;
            this.message = message;
            this.maxAttempsCount = maxAttempsCount;
        }
    }

    public class ValidateSendCodeResponse
    {
        public bool success = false;
        public string timeAvailable;
        public bool showAttempsMessage = false;
        public int attemps;
        public int timeAttemps;
        /// <summary>
        /// The constructor stores the caller's list reference, so later changes to that list show
        /// through this field.
        /// </summary>
        public List<string> datosVerificacion;

        public ValidateSendCodeResponse(bool success, string timeAvailable, bool showAttempsMessage,
                                        int attemps, int timeAttemps, List<string> datosVerificacion)
        {
            this.success = success;
            this.timeAvailable = timeAvailable;
            this.showAttempsMessage = showAttempsMessage;
            this.attemps = attemps;
            this.timeAttemps = timeAttemps;
            this.datosVerificacion = datosVerificacion;
        }
    }

    public class ValidateMFACookieResponse
    {
        public bool success = false;
        public bool isRedirect = false;
        public string redirectUrl;

        public ValidateMFACookieResponse(bool success, bool isRedirect, string redirectUrl)
        {
            this.success = success;
            this.isRedirect = isRedirect;
            this.redirectUrl = redirectUrl;
        }
    }

    public class ValidateCodeForMFAResponse
    {
        public bool success = false;
        public bool isRedirect = false;
        public bool reload = false;
        public string message = "";
        public string redirectUrl;
        public int messageRemainingAttemps;
        public string remainingTime;

        /// <summary>
        /// This constructor leaves reload false, messageRemainingAttemps at 0 and remainingTime
        /// null; callers set those fields afterwards when they need them.
        /// </summary>
        public ValidateCodeForMFAResponse(bool success, bool isRedirect, string message, string redirectUrl)
        {
            this.success = success;
            this.isRedirect = isRedirect;
            this.message = message;
            this.redirectUrl = redirectUrl;
        }
    }
}
