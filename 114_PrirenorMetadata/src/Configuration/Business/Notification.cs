namespace Prirenor.Metadata.Configuration.Business
{
    /// <summary>
    /// A notification of the business configuration, found by its name.
    /// </summary>
    public class Notification
    {
        public string Name { get; set; }
    }
}
