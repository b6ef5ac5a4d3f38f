namespace Prirenor.Metadata.RPA.UiPath
{
    /// <summary>
    /// The UiPath Orchestrator values of one environment of a connection.
    /// </summary>
    public class InternalRpaConnection
    {
        public ConnectionType ConnectionType { get; set; }

        public string Server { get; set; }

        public string TenancyName { get; set; }

        public string UserNameOrEmailAddress { get; set; }

        public string Password { get; set; }

        public string UserKey { get; set; }

        public string ClientId { get; set; }

        public string AccountLogicalName { get; set; }

        public string TenantLogicalName { get; set; }
    }
}
