namespace Prirenor.Metadata.Interop.FormsRecognizer
{
    /// <summary>
    /// The Forms Recognizer and blob storage values of one environment.
    /// </summary>
    public class FormsRecognizerConf
    {
        public string FormsRecognizerEndpoint { get; set; }

        public string FormsRecognizerKey { get; set; }

        public string BlobEndpoint { get; set; }

        public string BlobKey { get; set; }
    }
}
