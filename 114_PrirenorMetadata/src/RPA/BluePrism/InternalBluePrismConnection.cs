namespace Prirenor.Metadata.RPA.BluePrism
{
    /// <summary>
    /// The Blue Prism server values of one environment of a connection.
    /// </summary>
    public class InternalBluePrismConnection
    {
        public string DisplayName { get; set; }

        public string Server { get; set; }

        public string UserNameOrEmailAddress { get; set; }

        public string Password { get; set; }
    }
}
