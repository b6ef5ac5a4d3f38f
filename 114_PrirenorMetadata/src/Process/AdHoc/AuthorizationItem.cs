using System;

namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A user (Value, the user id) or a user group (Reference) authorized on a live process.
    /// </summary>
    public class AuthorizationItem
    {
        public AuthorizationType Type { get; set; }

        public int? Value { get; set; }

        public Guid? Reference { get; set; }
    }
}
