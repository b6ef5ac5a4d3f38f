/*
 * One stored MFA code for a user and domain. Both TimeStampUTC and ValidUntilUTC are compared with
 * DateTime.UtcNow.Ticks, so they hold tick counts rather than seconds or dates.
 */
using System;

namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class MFAVerification
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public long TimeStampUTC { get; set; }
        public long ValidUntilUTC { get; set; }
        public bool WasUSed { get; set; }
        public string VerificationFrom { get; set; }
        public string VerificationTo { get; set; }
        public string Username { get; set; }
        public string Domain { get; set; }
        public Guid? GuidUser { get; set; }
    }
}
