namespace Prirenor.Metadata.Interop.RPA.AutomationAnywhere
{
    /// <summary>
    /// The Automation Anywhere control room values of one environment of a connection.
    /// </summary>
    public class InternalRpaConnection
    {
        public string Server { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string Version { get; set; }

        public string CallbackUrl { get; set; }
    }
}
