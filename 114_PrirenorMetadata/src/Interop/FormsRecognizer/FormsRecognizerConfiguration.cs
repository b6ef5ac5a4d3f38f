/*
 * Stored settings of the form recognition service, keyed by environment type so each environment
 * has at most one entry; the dictionary is null until set.
 */
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Configuration.Environment;
using System.Collections.Generic;

namespace Prirenor.Metadata.Interop.FormsRecognizer
{
    /// <summary>
    /// The Forms Recognizer settings, one per environment.
    /// </summary>
    public class FormsRecognizerConfiguration : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.FormsRecognizerConfiguration; }
        }

        public Dictionary<EnvironmentType, FormsRecognizerConf> Environments { get; set; }
    }
}
