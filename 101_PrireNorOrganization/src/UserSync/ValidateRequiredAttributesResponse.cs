/*
 * Carries a validity flag and a MissingAttribute string, with no logic.
 */
namespace PrireNor.Organization.UserSync
{
	public class ValidateRequiredAttributesResponse
	{
		public bool IsValid { get; set; }

		public string MissingAttribute { get; set; }
	}
}
