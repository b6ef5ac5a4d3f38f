/*
 * Declares yes-or-no format checks for email addresses, user names and domains.
 */
using PrireNor.Render.JQuery.Validations.Format;

namespace PrireNor.Render.JQuery.Validations.Format
{
	public interface IValidatorFormat
	{
		bool IsValidEmail(string email);
		bool IsValidUserName(string userName);
		bool IsValidDomain(string domain);
	}
}
