namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Kind of a live process email recipient.
    /// </summary>
    public enum ToEmailType
    {
        INTERNAL,
        EMAIL,
        ATTRIBUTE,
        NOTIFY
    }
}
