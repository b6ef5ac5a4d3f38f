using Prirenor.Metadata.Interop.DocumentRecognition;
using System.Collections.Generic;
using System.IO;

namespace Prirenor.MD.BusinessLogic.DocumentRecognition
{
    /// <summary>
    /// Defines all members for recognition patter engine.
    /// </summary>
    internal interface IPcrEngine
    {
        /// <summary>
        ///  Used to process a recognition template and return all recognition results found in a document.
        /// </summary>
        /// <param name="recognitionTemplate">Recognition template.</param>
        /// <param name="image">Image to analyze for recognition.</param>
        /// <returns>Recognition results.</returns>
        IList<RecognitionResult> Process(List<RecognitionBlock> recognitionTemplate, Stream image);
    }
}
