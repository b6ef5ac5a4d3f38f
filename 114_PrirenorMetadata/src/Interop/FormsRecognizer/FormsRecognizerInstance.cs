/*
 * Stored placement of a form recognition action in a workflow. The action and its input and output
 * mappings are referenced by id, next to an error-mapping switch and an error transition id.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;

namespace Prirenor.Metadata.Interop.FormsRecognizer
{
    /// <summary>
    /// A Forms Recognizer action placed in a workflow, with its mappings.
    /// </summary>
    public class FormsRecognizerInstance : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.FormsRecognizerInstance; }
        }

        public string DisplayName { get; set; }

        public Guid? FormsRecognizerAction { get; set; }

        public Guid? InputMapping { get; set; }

        public Guid? OutputMapping { get; set; }

        public bool AllowErrorMapping { get; set; }

        public Guid? TransitionErrorGuid { get; set; }
    }
}
