namespace Prirenor.UtilCommon.Logger.CloudLog.Util
{
    /// <summary>
    /// One inner response of a $batch response: its HTTP status code (e.g. "201") and its text.
    /// </summary>
    public class MultipartContentResponse
    {
        public string Status;
        public string Content;
    }

    /// <summary>
    /// Prefixes of the multipart boundaries of a $batch request.
    /// </summary>
    public enum EBatchMultipartContentTypes
    {
        batch
    }

    /// <summary>
    /// Called by BatchHandler.Execute with the parsed response.
    /// </summary>
    public delegate void OnExecuteBatchRequest(BatchHandlerResponse response);
}
