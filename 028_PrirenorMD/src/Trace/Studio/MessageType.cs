namespace Prirenor.Studio.Trace.Objects
{
    /// <summary>
    /// Kind of a trace message sent to the observers of a LightProgressStatus.
    /// </summary>
    public enum MessageType
    {
        INFO,
        WARNING,
        ERROR,
        LOGERROR,
        ENDING
    }
}
