using System;
using System.Collections.Generic;
using System.Text;
using Prirenor.MD.BusinessEntities.DocumentTemplates;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;

namespace Prirenor.MD.Services.DocumentTemplates
{
	/// <summary>
	/// Export Template File
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	public class ExportService : IExportService
	{
		#region private constants

		/// <summary>
		///  PAQ Current Version
		/// </summary>
		private const string PAQ_CURRENT_VERSION = "1";
		/// <summary>
		/// PAQ Document File name
		/// </summary>
		private const string PAQ_DOCUMENTFILE_NAME = "DocumentTemplateCatInfo";		
		/// <summary>
		/// PAQ Bindings File name
		/// </summary>
		private const string PAQ_BINDINGS_NAME = "Bindings";
		/// <summary>
		/// PAQ Configurations File name
		/// </summary>
		private const string PAQ_CONFIGURATIONS_NAME = "Configurations";
		/// <summary>
		/// PAQ Mappings File name
		/// </summary>
		private const string PAQ_MAPPINGS_NAME = "Mappings";
		/// <summary>
		/// PAQ Document templates File Name
		/// </summary>
		private const string PAQ_DOCTEMPLATES_NAME = "DocumentTemplates";	

		#endregion 

		#region global variables

		/// <summary>
		/// Documents
		/// </summary>
		private List<DocumentTemplate> _documentTemplates;
		/// <summary>
		/// Mappings
		/// </summary>
		private List<Mapping> _mappings;
		/// <summary>
		/// Configurations
		/// </summary>
		private List<DocumentTemplateBindingConfiguration> _configurations;
		/// <summary>
		/// Bindings
		/// </summary>
		private List<DocumentTemplateBinding> _bindings;

		#endregion

		#region Properties

		/// <summary>
		/// Documents
		/// </summary>
		public List<DocumentTemplate> DocumentTemplates
		{
			get
			{
				return _documentTemplates;
			}
		}

		/// <summary>
		/// Mappings
		/// </summary>
		public List<Mapping> Mappings
		{
			get
			{
				return _mappings;
			}
		}

		/// <summary>
		/// Configurations
		/// </summary>
		public List<DocumentTemplateBindingConfiguration> Configurations
		{
			get
			{
				return _configurations;
			}
		}

		/// <summary>
		/// Bindings
		/// </summary>
		public List<DocumentTemplateBinding> Bindings
		{
			get
			{
				return _bindings;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor base
		/// </summary>
		public ExportService()
		{
			// The lists are created once; ClearData empties them and Import appends to them, so
			// references returned by the properties stay valid.
			_documentTemplates = new List<DocumentTemplate>();
			_mappings = new List<Mapping>();
			_configurations = new List<DocumentTemplateBindingConfiguration>();
			_bindings = new List<DocumentTemplateBinding>();
		}

		#endregion

		#region public methods


		/// <summary>
		/// Get the document template data
		/// </summary>
		/// <param name="template">Document template to add <see cref="DocumentTemplate"/></param>
		public void AddDocumentTemplate(DocumentTemplate template)
		{
			//1. Get all the document templates
			_documentTemplates.Add(template);
		}

		/// <summary>
		/// Get the document template binding data
		/// </summary>
		/// <param name="documentTemplate">Document template to add <see cref="DocumentTemplateBinding"/></param>
		public void AddDocumentTemplateBinding(DocumentTemplateBinding binding)
		{
			//1. Get all the document templates
			foreach (DocumentTemplateBindingConfiguration configuration in binding.Configurations)
			{
				// Each configuration must have a template mapping. A template used by several
				// configurations is added once per configuration.
				_documentTemplates.Add(configuration.TemplateMapping.DocumentTemplate);
				_mappings.Add(configuration.TemplateMapping);
				_configurations.Add(configuration);
			}

			_bindings.Add(binding);
		}

		/// <summary>
		/// Export the data
		/// </summary>
		/// <returns>Exported data</returns>
		public string Export()
		{
			StringBuilder builder = new StringBuilder();

			// The header line is written first; Import skips any line that starts with the file
			// name constant.
			builder.AppendFormat("{0} Ver {1}\r\n", PAQ_DOCUMENTFILE_NAME, PAQ_CURRENT_VERSION);

			//Add document templates
			builder.AppendFormat("{0}\r\n", PAQ_DOCTEMPLATES_NAME);
			// Sections are written in a fixed order: templates, mappings, configurations, then
			// bindings. Each is a name line followed by its records.
			foreach (DocumentTemplate document in _documentTemplates)
			{
				// Each record is UTF-8 XML encoded as Base64, so it fits on one line with no CR or
				// LF inside it.
				builder.AppendFormat("{0}\r\n", this.Base64_Encode(UtilCommons.SerializeToXml<DocumentTemplate>(document)));
			}

			//Add Mappings
			builder.AppendFormat("{0}\r\n", PAQ_MAPPINGS_NAME);
			foreach (Mapping mapping in _mappings)
			{
				builder.AppendFormat("{0}\r\n", this.Base64_Encode(UtilCommons.SerializeToXml<Mapping>(mapping)));
			}

			//Add Configurations
			builder.AppendFormat("{0}\r\n", PAQ_CONFIGURATIONS_NAME);
			foreach (DocumentTemplateBindingConfiguration binding in _configurations)
			{
				builder.AppendFormat("{0}\r\n", this.Base64_Encode(UtilCommons.SerializeToXml<DocumentTemplateBindingConfiguration>(binding)));
			}

			//Add Bindings
			builder.AppendFormat("{0}\r\n", PAQ_BINDINGS_NAME);
			foreach (DocumentTemplateBinding binding in _bindings)
			{
				builder.AppendFormat("{0}\r\n", this.Base64_Encode(UtilCommons.SerializeToXml<DocumentTemplateBinding>(binding)));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Import the data
		/// </summary>
		/// <param name="data">Un decoded data</param>
		public void Import(string codedData)
		{
			// Accepts CRLF or LF line ends by removing every CR and splitting on LF.
			string[] data = codedData.Replace("\r", string.Empty).Split((char)10);
			string currentSection = string.Empty;
			foreach (string item in data)
			{
				if (!string.IsNullOrEmpty(item) && !item.StartsWith(PAQ_DOCUMENTFILE_NAME))
				{
					// The first non-header line always becomes the section, even if it is not a
					// known name. Records under an unknown section fall through the switch and are
					// ignored.
					if (string.IsNullOrEmpty(currentSection) || IsSection(item))
					{
						currentSection = item;
						continue;
					}
					else
					{
						// Invalid Base64 yields an empty string, which is then passed to the
						// deserializer.
						string decoded = this.Base64_Decode(item);
						//Creates the element depending on the type
						switch (currentSection)
						{
							case PAQ_DOCTEMPLATES_NAME:
								_documentTemplates.Add(UtilCommons.DeserializeFromXml<DocumentTemplate>(decoded));
								break;
							case PAQ_MAPPINGS_NAME:
								_mappings.Add(UtilCommons.DeserializeFromXml<Mapping>(decoded));
								break;
							case PAQ_CONFIGURATIONS_NAME:
								_configurations.Add(UtilCommons.DeserializeFromXml<DocumentTemplateBindingConfiguration>(decoded));
								break;
							case PAQ_BINDINGS_NAME:
								_bindings.Add(UtilCommons.DeserializeFromXml<DocumentTemplateBinding>(decoded));
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears all the data previously loaded
		/// </summary>
		public void ClearData()
		{
			// Clear keeps the same list instances, so references held by callers become empty
			// rather than stale.
			_bindings.Clear();
			_configurations.Clear();
			_documentTemplates.Clear();
			_mappings.Clear();
		}

		#endregion


		#region private methods

		/// <summary>
		/// Is the line a section, that a new metadata item
		/// </summary>
		/// <param name="data">Text data</param>
		/// <returns>true/false</returns>
		private bool IsSection(string data)
		{
			return data.Equals(PAQ_DOCTEMPLATES_NAME) || data.Equals(PAQ_MAPPINGS_NAME)
				|| data.Equals(PAQ_CONFIGURATIONS_NAME)
				|| data.Equals(PAQ_BINDINGS_NAME);
		}

		/// <summary>
		/// Encodes to BASE64 the document
		/// </summary>
		/// <param name="str">Normal string</param>
		/// <returns>BASE64 string</returns>
		private string Base64_Encode(string str)
		{
			byte[] binaryData = System.Text.Encoding.UTF8.GetBytes(str);
			return System.Convert.ToBase64String(binaryData);
		}

		/// <summary>
		/// Decodes the BASE64 string to its original char
		/// </summary>
		/// <param name="str">Encoded string to BASE64</param>
		/// <returns>Decoded string</returns>
		private string Base64_Decode(string str)
		{
			byte[] cndFrom_B64 = null;
			try
			{
				cndFrom_B64 = System.Convert.FromBase64String(str);
				return System.Text.Encoding.UTF8.GetString(cndFrom_B64);
			}
			catch
			{
				return "";
			}
		}
		
		#endregion
	}
}
