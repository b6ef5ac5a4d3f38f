namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// A recipient of a live process email: Value is read as the address (EMAIL) or as what the Type names.
    /// </summary>
    public class Recipient
    {
        public ToEmailType Type { get; set; }

        public string Value { get; set; }
    }
}
