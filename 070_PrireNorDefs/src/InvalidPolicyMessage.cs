/*
 * Maps each password policy value to a fixed readable label, which
 * InvalidPasswordPoliciesException uses to build its message.
 */
namespace PrireNor.Defs
{
	/// <summary>
	/// Invalid policy message
	/// </summary>
	public class InvalidPolicyMessage
	{
		/// <summary>
		/// Pure lookup with no state, so it can be called from any thread.
		/// </summary>
		public static string Get(EInvalidPolicy policy)
		{
			switch (policy)
			{
				case EInvalidPolicy.MinimumPasswordLength:
					return "Minimum Password Length";
				case EInvalidPolicy.MaximumPasswordLength:
					return "Maximum Password Length";
				case EInvalidPolicy.MustHaveLetters:
					return "Must Have Letters";
				case EInvalidPolicy.MustHaveNumbers:
					return "Must Have Numbers";
				case EInvalidPolicy.Other:
					return "Other";
				case EInvalidPolicy.VerifyPasswordSecuences:
					return "Verify Password Secuences";
				case EInvalidPolicy.EnforcePasswordHistory:
					return "Enforce Password History";
				case EInvalidPolicy.MinimumPasswordAge:
					return "Minimum Password Age";
				case EInvalidPolicy.MustHaveLowercaseLetters:
					return "Must Have Lowercase Letters";
				case EInvalidPolicy.MustHaveEspecialCharacters:
					return "Must Have Especial Characters";
				case EInvalidPolicy.PasswordContainPartOfName:
					return "Password Contain Part Of UserName";
				// InvalidPolicy, and any value without a case of its own, falls through to this
				// label, so the method never returns null.
				case EInvalidPolicy.InvalidPolicy:
				default:
					return "Invalid Policy";
			}
		}
	}
}
