/*
 * Plain data holders for email integration: a button's caption with its guid, and the settings
 * needed to connect to a mail account.
 */
using Prirenor.BusinessEntities.Integration;
using Newtonsoft.Json;
using IntegrationData = Prirenor.BusinessEntities.Integration.EMailIntegrationData;

namespace PrireNor.Web.Interfaces.Integration.Messaging
{
    public class EmailButtonMetadata
    {
        public string ButtonCaption { get; set; }
        public string ButtonGuid { get; set; }
    }

    /// <summary>
    /// Groups the host, account, credentials, domain and SSL and protocol settings that a mail
    /// connection is opened with.
    /// </summary>
    public class EmailConnectionContext
    {
        public bool EnableSsl { get; set; }
        public int SecurityProtocol { get; set; }
        public string Account { get; set; }
        public string Host { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
    }
}
