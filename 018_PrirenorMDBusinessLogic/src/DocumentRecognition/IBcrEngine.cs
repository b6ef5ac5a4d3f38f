using Prirenor.Metadata.Interop.DocumentRecognition;
using System.Collections.Generic;
using System.IO;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
    /// <summary>
    /// Defines all members for recognition barcode engine.
    /// </summary>
    internal interface IBcrEngine
    {
        /// <summary>
        ///  Used to process a recognition template and return all recognition results found in a document.
        /// </summary>
        /// <param name="recognitionTemplate">Recognition template.</param>
        /// <param name="image">Image to analyze for recognition.</param>
        /// <returns>Recognition results.</returns>
        IList<RecognitionResult> Process(List<RecognitionBlock> recognitionTemplate, Stream image);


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
