using Prirenor.Metadata.Interop.DocumentRecognition;
using System.Collections.Generic;
using System.IO;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
    /// <summary>
    /// Defines all members for recognition engine.
    /// </summary>
    public interface IDocumentRecognitionEngine
    {
        /// <summary>
        /// Used to perform the recognition analysis.
        /// </summary>
        /// <param name="recognitionTemplate">Recognition template to process.</param>
        /// <param name="documentImage">Document to be analyzed and recognized.</param>
        /// <returns>List of recognition results.</returns>
        List<RecognitionResult> Execute(RecognitionTemplate recognitionTemplate, Stream documentImage);


        /// <summary>
        /// Used to process a recognition individual block.
        /// </summary>
        /// <param name="recognitionBlock">Recognition block to process.</param>
        /// <param name="image">Image to analyze.</param>
        RecognitionResult Process(RecognitionBlock recognitionBlock, Stream image);

        /// <summary>
        /// Used to search a recognition configuration based on an expected value. If no matching is found a recognition configuration with all parameters in default values will be returned.
        /// </summary>
        /// <param name="recognitionBlock">Recognition block to process.</param>
        /// <param name="image">Image to analyze.</param>
        /// <param name="valueExpected">Expected value.</param>
        /// <returns>A new recognition configuration that recognizes the expected value.</returns>
        RecognitionConfiguration SearchRecognitionConfiguration(RecognitionBlock recognitionBlock, Stream image, string valueExpected);
    }
}
