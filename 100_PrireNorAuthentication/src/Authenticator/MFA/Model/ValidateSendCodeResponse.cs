/*
 * Whether another code may be sent; HasError follows ErrorMessage independently of Success.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class ValidateSendCodeResponse
    {
        public bool HasError => !string.IsNullOrEmpty(ErrorMessage);
        public string ErrorMessage { get; set; }
        public bool Success { get; set; } = false;
    }
}
