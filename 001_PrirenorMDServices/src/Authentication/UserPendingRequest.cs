using System;

namespace Prirenor.MD.Services.Authentication
{
    /// <summary>
    /// A user's open unlock request, as IAuthenticationServices.GetUserPendingRequest reads it back.
    /// </summary>
    public class UserPendingRequest
    {
        public int IdUser { get; set; }
        public DateTime RequestDate { get; set; }
        public string Observation { get; set; }
    }
}
