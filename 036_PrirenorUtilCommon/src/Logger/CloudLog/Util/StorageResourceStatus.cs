namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// Table storage answers the consumer checks. The names equal those of HttpStatusCode, because
    /// responses are compared by the status code's name.
    /// </summary>
    public enum StorageResourceStatus
    {
        Created = 201,
        Accepted = 202,
        NotFound = 404,
        Conflict = 409
    }
}
