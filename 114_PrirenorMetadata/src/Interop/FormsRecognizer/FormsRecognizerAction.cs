/*
 * Stored action of the form recognition service, naming its trained model by id together with a
 * TableValues string, tagged as the FormsRecognizerAction kind.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interop.FormsRecognizer
{
    /// <summary>
    /// A Forms Recognizer action (a trained model).
    /// </summary>
    public class FormsRecognizerAction : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.FormsRecognizerAction; }
        }

        public string Name { get; set; }

        public string ModelId { get; set; }

        public string TableValues { get; set; }
    }
}
