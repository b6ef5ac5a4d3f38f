namespace Prirenor.BusinessEntities.Integration
{
    /// <summary>
    /// Status of an integration e-mail (its "status" column); the scheduler sets 1 while it
    /// processes a mail.
    /// </summary>
    public enum EMailStatus
    {
        BeingProcessed = 1
    }
}
