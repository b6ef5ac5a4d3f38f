namespace Prirenor.MD.BusinessLogic.EmailIntegration
{
    /// <summary>
    /// Supported protocol type tags
    /// </summary>
    public enum EmailProtocol
    {
        /// <summary>
        /// Protocols a mailbox connection can be tested and read with.
        /// </summary>
        Exchange,
        POP3,
        IMAP
    };
}
