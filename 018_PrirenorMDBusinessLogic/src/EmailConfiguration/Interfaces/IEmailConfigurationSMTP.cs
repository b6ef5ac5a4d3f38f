using PrireNor.Commons.Clients.SMTP;
using Prirenor.Injection.Factories;

namespace Prirenor.MD.BusinessLogic.EmailConfiguration.Interfaces
{
    /// <summary>
    /// Gives the SMTP client for a configuration type key ("SMTPAuth", "SMTPRelay").
    /// </summary>
    internal interface IEmailConfigurationSMTP : IFactory<string, IMailClient>
    {
    }
}
