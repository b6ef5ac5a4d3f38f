namespace Prirenor.Studio.Trace.Objects
{
    /// <summary>
    /// Settings an observer is built with; an observer whose settings are not enabled drops every
    /// message.
    /// </summary>
    public class MessageSettings
    {
        public MessageSettings(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }
}
