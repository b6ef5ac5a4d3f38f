/*
 * Collects document templates, mappings, configurations and bindings in four lists and turns them
 * into a line-based text package, or reads such a package back into the same lists. Export writes
 * a header line, then each section name followed by one Base64-encoded JSON line per item, all
 * with CRLF endings. Import splits the text on newlines and routes each line by the last section
 * name seen. ExportTemplate and ExportBiniding add one item, export, clear all lists, and write
 * the text to a temporary file that Compression.CompressFile packs before the file is deleted.
 * Items accumulate across calls until ClearData or one of those two export methods runs.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using PrireNor.Commons;
using Prirenor.Metadata.Interop.DocumentTemplates;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.BusinessLogic.DocumentTemplates
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ExportService : IExportService
    {

        #region Constants

        /// <summary>
        /// Written into the header line only; Import skips the header by its name prefix and never
        /// reads this number.
        /// </summary>
        private const string PAQ_CURRENT_VERSION = "1";
        private const string PAQ_DOCUMENTFILE_NAME = "DocumentTemplateCatInfo";

        /// <summary>
        /// Section names serve both as the switch labels in Import and as the markers IsSection
        /// recognizes, so renaming one stops packages written with the old name from being read.
        /// </summary>
        private const string PAQ_BINDINGS_NAME = "Bindings";
        private const string PAQ_CONFIGURATIONS_NAME = "Configurations";
        private const string PAQ_MAPPINGS_NAME = "Mappings";
        private const string PAQ_DOCTEMPLATES_NAME = "DocumentTemplates";

        #endregion

        #region Properties

        /// <summary>
        /// Get document templates to export 
        /// </summary>
        public List<DocumentTemplateJson> DocumentTemplates
        {
            get { return _documentTemplates; }
        }

        /// <summary>
        /// Get mappings to export
        /// </summary>
        public List<TemplateMappingJson> Mappings
        {
            get { return _mappings; }
        }

        /// <summary>
        /// Get Configurations to export
        /// </summary>
        public List<DocumentTemplatesConfigurationJson> Configurations
        {
            get { return _configurations; }
        }

        /// <summary>
        /// Get Bindings to export
        /// </summary>
        public List<DocumentTemplatesBindingJson> Bindings
        {
            get { return _bindings; }
        }

        #endregion

        private List<DocumentTemplateJson> _documentTemplates;
        private List<TemplateMappingJson> _mappings;
        private List<DocumentTemplatesConfigurationJson> _configurations;
        private List<DocumentTemplatesBindingJson> _bindings;

        /// <summary>
        /// All four lists start empty and are never replaced, so the public properties return the
        /// live lists that the Add methods, Import and ClearData modify.
        /// </summary>
        public ExportService()
        {
            _documentTemplates = new List<DocumentTemplateJson>();
            _mappings = new List<TemplateMappingJson>();
            _configurations = new List<DocumentTemplatesConfigurationJson>();
            _bindings = new List<DocumentTemplatesBindingJson>();
        }

        /// <summary>
        /// Add a document template for exportation
        /// </summary>
        public void AddDocumentTemplate(DocumentTemplateJson template)
        {
            _documentTemplates.Add(template);
        }

        /// <summary>
        /// Add a document templates binding for export
        /// </summary>
        public void AddDocumentTemplateBinding(DocumentTemplatesBindingJson binding)
        {
            // Each configuration contributes its Mapping and itself; nothing is deduplicated, so
            // two configurations sharing a mapping export it twice.
            foreach (var configuration in binding.Configurations)
            {
                _mappings.Add(configuration.Mapping);
                _configurations.Add(configuration);
            }
            _bindings.Add(binding);
        }

        /// <summary>
        /// Create a PAQ File with a binding
        /// </summary>
        public void ExportBiniding(DocumentTemplatesBindingJson binding, string filename)
        {
            AddDocumentTemplateBinding(binding);

            string data = Export();
            // Export runs before ClearData, so the package also holds anything added earlier, and
            // all lists are empty afterward, including those earlier items.
            ClearData();

            // The temp file name comes from the catalog name: catalog Sales gives
            // binding_Sales.dat in the temp folder, and two exports of the same catalog use the
            // same path.
            string tempFileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "binding_" + binding.CatalogName + ".dat");
            System.IO.File.WriteAllText(tempFileName, data.ToString());

            Compression.CompressFile(filename, tempFileName);

            // The temporary text file is removed once compression returns.
            File.Delete(tempFileName);
        }

        /// <summary>
        /// Create a PAQ File with a document template
        /// </summary>
        public void ExportTemplate(DocumentTemplateJson completeTemplate, string fileName)
        {
            AddDocumentTemplate(completeTemplate);

            var data = Export();
            ClearData();

            // The docTemplate_ prefix keeps template temp files apart from binding temp files with
            // the same catalog name.
            string tempFileName = Path.Combine(Path.GetTempPath(), "docTemplate_" + completeTemplate.CatalogName + ".dat");
            File.WriteAllText(tempFileName, data);
            Compression.CompressFile(fileName, tempFileName);

            File.Delete(tempFileName);
        }

        /// <summary>
        /// Export the data to serialized document
        /// </summary>
        public string Export()
        {
            // For one template and one binding with a single configuration, the text is: the
            // header DocumentTemplateCatInfo Ver 1, then DocumentTemplates and one Base64 line,
            // Mappings and one line, Configurations and one line, Bindings and one line. Section
            // names are written even when their list is empty.
            StringBuilder data = new StringBuilder();

            //Write the header
            data.AppendFormat("{0} Ver {1}\r\n", PAQ_DOCUMENTFILE_NAME, PAQ_CURRENT_VERSION);

            // Serialize all document templates for the MD
            data.AppendFormat("{0}\r\n", PAQ_DOCTEMPLATES_NAME);
            foreach (DocumentTemplateJson template in _documentTemplates)
            {
                // Base64 over UTF-8 JSON keeps each item on one line, so no text inside the JSON
                // can break the line-per-item layout that Import relies on.
                data.AppendFormat("{0}\r\n", Base64_Encode(JsonConvert.SerializeObject(template)));
            }

            // Serialize all mappings
            data.AppendFormat("{0}\r\n", PAQ_MAPPINGS_NAME);
            foreach (TemplateMappingJson mapping in _mappings)
            {
                data.AppendFormat("{0}\r\n", Base64_Encode(JsonConvert.SerializeObject(mapping)));
            }

            // Serialize all configurations
            data.AppendFormat("{0}\r\n", PAQ_CONFIGURATIONS_NAME);
            foreach (DocumentTemplatesConfigurationJson configuration in _configurations)
            {
                data.AppendFormat("{0}\r\n", Base64_Encode(JsonConvert.SerializeObject(configuration)));
            }

            // Serialize all bindings
            data.AppendFormat("{0}\r\n", PAQ_BINDINGS_NAME);
            foreach (DocumentTemplatesBindingJson binding in _bindings)
            {
                data.AppendFormat("{0}\r\n", Base64_Encode(JsonConvert.SerializeObject(binding)));
            }


            return data.ToString();
        }

        /// <summary>
        /// Loads a exported data partly folder to load its data
        /// </summary>
        public void Import(string codedData)
        {
            // Removing CR first makes CRLF and LF text split into the same lines. Items already in
            // the lists are kept, and imported items are appended after them.
            string[] lines = codedData.Replace("\r", string.Empty).Split('\n');
            string actualSection = string.Empty;
            foreach (string line in lines)
            {
                // Skip empty lines and the header line
                if (string.IsNullOrEmpty(line) || line.StartsWith(PAQ_DOCUMENTFILE_NAME))
                    continue;

                // While no section is set, the first content line becomes the section whatever its
                // text; after that, only the four known names switch sections. If the first line
                // is not a known name, item lines fall through the switch and are dropped until a
                // known section name appears.
                if (string.IsNullOrEmpty(actualSection) || IsSection(line))
                {
                    actualSection = line;
                    continue;
                }

                // A line that is not valid Base64 decodes to an empty string instead of throwing,
                // and that empty string is still passed to the deserializer.
                var decodedLine = Base64_Decode(line);
                // An item line under an unrecognized section is decoded and then discarded,
                // because no case matches.
                switch (actualSection)
                {
                    case PAQ_DOCTEMPLATES_NAME:
                        _documentTemplates.Add(JsonConvert.DeserializeObject<DocumentTemplateJson>(decodedLine));
                        break;

                    case PAQ_MAPPINGS_NAME:
                        _mappings.Add(JsonConvert.DeserializeObject<TemplateMappingJson>(decodedLine));

                        break;

                    case PAQ_CONFIGURATIONS_NAME:
                        _configurations.Add(JsonConvert.DeserializeObject<DocumentTemplatesConfigurationJson>(decodedLine));

                        break;

                    case PAQ_BINDINGS_NAME:
                        _bindings.Add(JsonConvert.DeserializeObject<DocumentTemplatesBindingJson>(decodedLine));

                        break;
                }
            }
        }

        /// <summary>
        /// Empty object data
        /// </summary>
        public void ClearData()
        {
            // Clears the same list instances, so references taken from the properties also become
            // empty.
            _bindings.Clear();
            _configurations.Clear();
            _documentTemplates.Clear();
            _mappings.Clear();
        }

        /// <summary>
        /// returns true if the string refers to a tool section
        /// </summary>
        private bool IsSection(string data)
        {
            // Exact, case-sensitive match; a section name with trailing spaces is read as an item
            // line.
            return data.Equals(PAQ_DOCTEMPLATES_NAME) ||
                data.Equals(PAQ_MAPPINGS_NAME) ||
                data.Equals(PAQ_CONFIGURATIONS_NAME) ||
                data.Equals(PAQ_BINDINGS_NAME);
        }

        /// <summary>
        /// Convert from str to base 64 string.
        /// </summary>
        private string Base64_Encode(string str)
        {
            // UTF-8 here must match the decoding in Base64_Decode, or non-ASCII text will not
            // survive the round trip.
            byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(str);
            return Convert.ToBase64String(encbuff);
        }

        /// <summary>
        /// Convert from base64 to original string.
        /// </summary>
        private string Base64_Decode(string str)
        {
            try
            {
                // Convert.FromBase64String throws FormatException on bad input; the catch turns
                // any failure into an empty string.
                byte[] buff = Convert.FromBase64String(str);
                return System.Text.Encoding.UTF8.GetString(buff);
            }
            catch
            {
                return "";
            }
        }
    }
}
