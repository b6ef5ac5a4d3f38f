/*
 * Message sending result; HasError is simply the negation of Success.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class SendMessageResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public bool HasError => !Success;
    }
}
