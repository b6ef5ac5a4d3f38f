using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.Mail
{
	/// <summary>
	///  Locator service for email services agent
	/// </summary>
	public class MailServiceLocator : GlobalLazyComponentForLegacyCode<IMailService>
	{
	}
}
