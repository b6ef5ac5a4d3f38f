using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.DocumentRecognition
{
    /// <summary>
    /// The recognition blocks of one kind of document.
    /// </summary>
    public class RecognitionTemplate
    {
        public List<RecognitionBlock> RecognitionBlocks { get; set; } = new List<RecognitionBlock>();
    }
}
