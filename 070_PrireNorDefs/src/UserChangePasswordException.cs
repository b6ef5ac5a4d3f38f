using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represents a change password message exception for a user
	/// </summary>
	[Serializable()]
	public class UserChangePasswordException : UserAuthenticationException
	{
		/// <summary>
		/// The invalid policy
		/// </summary>
		private EInvalidPolicy eInvalidPolicy;
		/// <summary>
		/// The invalid policy
		/// </summary>
		public EInvalidPolicy InvalidPolicy
		{
			get
			{
				return eInvalidPolicy;
			}
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="eInvalidPolicy">The invalid policy</param>
		/// <param name="sErrorMessage">The user friendly error messagge</param>
		public UserChangePasswordException(string sDomain, string sUsername, EInvalidPolicy eInvalidPolicy, ref string sErrorMessage ) : base(ENumberError.e453, sDomain, sUsername, "Change password for policy: " + InvalidPolicyMessage.Get(eInvalidPolicy))
		{
			// The same text is built for the base message, so the caller's out text and the
			// exception message always match; both rely on InvalidPolicyMessage.Get for the policy
			// wording.
			sErrorMessage = "Change password for policy: " + InvalidPolicyMessage.Get(eInvalidPolicy);
			// Kept so a caller can read which policy forced the change; the serialization
			// constructor does not restore it, so after deserialization it holds the enum default.
			this.eInvalidPolicy = eInvalidPolicy;

			// Set after the base constructor so this value overrides whatever prefix the base
			// class assigned.
			Prefix = EPrefix.Defs;
		}

		/// <summary>
		/// Create a new Error setialized
		/// </summary>
		/// <param name="info">Setialized datatype</param>
		/// <param name="context">cotext</param>
		protected UserChangePasswordException(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			Prefix = EPrefix.Defs;
		}
	}
}
