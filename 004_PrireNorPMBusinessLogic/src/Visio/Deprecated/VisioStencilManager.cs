/*
 * Keeps the list of Visio stencils and uses it to translate between Visio master names and BPMN
 * element types. LoadStencils reads a per-user XML mapping file, writing it first from an embedded
 * resource if absent, and builds one VisioStencil per stencil entry with its import and export
 * tables. Stencils without an explicit stencil path get their stencil and template files located
 * under the Visio install folder by version and language code. The default stencil is picked by
 * the name held in application settings, and GetBPMNElementType and GetVisioMaster both resolve
 * through it. SaveStencils writes the in-memory list back to the same file.
 */
using System;

using System.Xml;

using System.IO;

using Microsoft.Office.Interop.Visio;

using PrireNor.PM.Persistence.Preferences.Providers;

using PrireNor.PM.Resources.Visio;

using PrireNor.PM.BusinessEntities.BPMN20;

using PrireNor.PM.Persistence;

using System.Collections.Generic;

using System.Text;

namespace PrireNor.PM.BusinessLogic.Visio.Deprecated
{
	/// <summary>
	/// Manages stencils used on Visio diagrams
	/// </summary>
	public class VisioStencilManager
	{

		#region Static Properties

		/// <summary>
		/// Gets the name of default Visio stencil
		/// </summary>
		public string DefaultVisioStencilName
		{
			// The name lives in the persisted application settings, not in the mapping file, so it
			// survives between sessions independently of LoadStencils.
			get { return Persistence.Properties.Settings.Default.DefaultVisioStencil; }
			set
			{
				Persistence.Properties.Settings.Default.DefaultVisioStencil = value;

				try
				{
					// Failures to persist are swallowed, so the new name still takes effect in
					// memory for this session even if it could not be saved.
					Persistence.Properties.Settings.Default.Save();
				}
				catch
				{
				}


			}
		}

		/// <summary>
		/// Cache for the last stencil whose name matched; the getter below refreshes it on every
		/// access.
		/// </summary>
		VisioStencil defaultVisioStencil;
		/// <summary>
		/// Gets the default Visio stencil being used (if exists)
		/// </summary>
		public VisioStencil DefaultVisioStencil
		{
			// Scans VisioStencils for a name equal to DefaultVisioStencilName and stores the first
			// match; if nothing matches, the value cached by an earlier match is returned, or null
			// if none ever matched.
			get
			{
				foreach (VisioStencil stencil in VisioStencils)
				{
					if (stencil.Name == DefaultVisioStencilName)
					{
						defaultVisioStencil = stencil;
						break;
					}
				}
				return defaultVisioStencil;
			}
		}

		List<VisioStencil> visioStencils = new List<VisioStencil>();
		/// <summary>
		/// Gets the Visio stencils available
		/// </summary>
		public List<VisioStencil> VisioStencils
		{
			get
			{
				// The field is initialised at declaration, so this only rebuilds the list if
				// something set it to null.
				if (visioStencils == null)
				{
					visioStencils = new List<VisioStencil>();
				}
				return visioStencils;
			}
		}

		VisioApplication visioApp;
		/// <summary>
		/// gets the VisioApplication instance
		/// </summary>
		public VisioApplication VisioApp
		{
			get { return visioApp; }
		}

		/// <summary>
		/// Start value only; the constructor replaces it with the running Visio application's
		/// language.
		/// </summary>
		int languageCode = 1033;
		/// <summary>
		/// Gets or sets the language code for Visio app.
		/// </summary>
		public int LanguageCode
		{
			get { return languageCode; }
			set { languageCode = value; }
		}

		#endregion

		#region Constants

		/// <summary>
		/// User settings - visioStencilMapping file name
		/// </summary>
		public const string VISIO_STENCIL_MAPPING_FILE_PATH = "visio_stencil_mapping.xml";

		/// <summary>
		/// Visio 2007 Basic Flowchart stencil name
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_NAME = "Visio Basic Flowchart";

		/// <summary>
		/// Visio 2010 BPMN Diagram stencil name
		/// </summary>
		public const string VISIO_BPMN_DIAGRAM_STENCIL_NAME = "Visio BPMN Diagram";

		/// <summary>
		/// Visio 2010 Basic Flowchart metric stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_14 = @"{0}\Visio Content\{1}\BASFLO_M.VSS";
		/// <summary>
		/// Visio 2010 Basic Flowchart units stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_14 = @"{0}\Visio Content\{1}\BASFLO_U.VSS";
		/// <summary>
		/// Visio 2010 Basic Flowchart metric template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_14 = @"{0}\Visio Content\{1}\BASFLO_M.VST";
		/// <summary>
		/// Visio 2010 Basic Flowchart units template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_14 = @"{0}\Visio Content\{1}\BASFLO_U.VST";
		/// <summary>
		/// Visio 2010 BPMN Diagram metric stencil path
		/// </summary>
		public const string VISIO_BPMN_DIAGRAM_STENCIL_PATH_METRICS_14 = @"{0}\Visio Content\{1}\BPMN_M.VSS";
		/// <summary>
		/// Visio 2010 BPMN Diagram units stencil path
		/// </summary>
		public const string VISIO_BPMN_DIAGRAM_STENCIL_PATH_UNITS_14 = @"{0}\Visio Content\{1}\BPMN_U.VSS";
		/// <summary>
		/// Visio 2010 BPMN Diagram metric template path
		/// </summary>
		public const string VISIO_BPMN_DIAGRAM_TEMPLATE_PATH_METRICS_14 = @"{0}\Visio Content\{1}\BPMN_M.VST";
		/// <summary>
		/// Visio 2010 BPMN Diagram units template path
		/// </summary>
		public const string VISIO_BPMN_DIAGRAM_TEMPLATE_PATH_UNITS_14 = @"{0}\Visio Content\{1}\BPMN_U.VST";

		/// <summary>
		/// Visio 2007 Basic Flowchart metric stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_11 = @"{0}\{1}\BASFLO_M.VSS";
		/// <summary>
		/// Visio 2007 Basic Flowchart units stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_11 = @"{0}\{1}\BASFLO_U.VSS";
		/// <summary>
		/// Visio 2007 Basic Flowchart metric template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_11 = @"{0}\{1}\BASFLO_M.VST";
		/// <summary>
		/// Visio 2007 Basic Flowchart units template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_11 = @"{0}\{1}\BASFLO_U.VST";
		/// <summary>
		/// Visio 2003 Basic Flowchart metric stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_10 = @"{0}\{1}\Solutions\Flowchart\Basic Flowchart Shapes.vss";
		/// <summary>
		/// Visio 2003 Basic Flowchart units stencil path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_10 = @"{0}\{1}\Solutions\Flowchart\Basic Flowchart Shapes (US units).vss";
		/// <summary>
		/// Visio 2003 Basic Flowchart metric template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_10 = @"{0}\{1}\Solutions\Flowchart\Basic Flowchart Shapes.vst";
		/// <summary>
		/// Visio 2003 Basic Flowchart units template path
		/// </summary>
		public const string VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_10 = @"{0}\{1}\Solutions\Flowchart\Basic Flowchart Shapes (US units).vst";

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new VisioStencilManager instance
		/// </summary>
		public VisioStencilManager(VisioApplication visioApp)
		{
			this.visioApp = visioApp;
			// The language code is later formatted into stencil and template paths as a folder
			// name, so it must match the installed content folder.
			this.languageCode = visioApp.VisioApp.Language;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads the Visio stencil files that contain shape mastes and the mappings to BPM elements
		/// </summary>
		public void LoadStencils()
		{
			XmlDocument visioStencilMapping = new XmlDocument();
			FileStream mappingFileStream = null;

			// The mapping file sits in the user's local settings folder, so each user has an
			// editable copy.
			string mappingFile = Path.Combine(UserSettingsProvider.LocalSettingsPath, VISIO_STENCIL_MAPPING_FILE_PATH);

			try
			{
				bool existFile = File.Exists(mappingFile);
				// On first run the file is seeded from the embedded default mapping, so the load
				// below always has something to read.
				if (!existFile)
				{
					using (TextWriter write = File.CreateText(mappingFile))
					{
						write.Write(PrireNor.PM.Resources.Visio.VisioStencil.visio_stencil_mapping);
					}
				}
				// Opened read-only and sharing reads, so other readers are not blocked while the
				// XML is parsed.
				mappingFileStream = new FileStream(mappingFile, FileMode.Open, FileAccess.Read, FileShare.Read, 10240);
				visioStencilMapping.Load(mappingFileStream);
			}
			catch (Exception)
			{
				// Rethrown unchanged; the try exists so the finally block closes the stream
				// whatever happens.
				throw;
			}
			finally
			{
				if (mappingFileStream != null)
				{
					mappingFileStream.Close();
				}
			}

			XmlNode mapping = visioStencilMapping.SelectSingleNode("mapping");
			if (mapping != null)
			{
				// Each child of the root mapping element becomes one stencil; it is expected to
				// carry a name attribute, which is read without a null check.
				foreach (XmlNode mapNode in mapping.ChildNodes)
				{
					VisioStencil stencil = new VisioStencil(visioApp);
					stencil.Name = mapNode.Attributes["name"].Value;

					if (mapNode.Attributes["stencilPath"] != null)
					{
						stencil.StencilPath = mapNode.Attributes["stencilPath"].Value;
					}

					if (mapNode.Attributes["templatePath"] != null)
					{
						stencil.TemplatePath = mapNode.Attributes["templatePath"].Value;
					}

					// Only stencils with no stencil path in the file are resolved here, and only
					// for the two built-in names; other stencils must supply their paths in the
					// file.
					if (string.IsNullOrEmpty(stencil.StencilPath))
					{
						string path = null;
						string templatePath = null;
						if (stencil.Name == VISIO_BASIC_FLOWCHART_STENCIL_NAME)
						{
							// Each version branch tries the metric file first and falls back to
							// the US-units file; if neither exists the path stays null and the
							// stencil keeps its empty path.
							if (visioApp.VisioVersion == VisioVersion.v2010)
							{
								// For example, a Visio folder of C:\Visio with language code 1033
								// gives C:\Visio\Visio Content\1033\BASFLO_M.VSS.
								path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_14, visioApp.VisioFolder, languageCode);
								templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_14, visioApp.VisioFolder, languageCode);
								if (!File.Exists(path))
								{
									path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_14, visioApp.VisioFolder, languageCode);
									if (!File.Exists(path))
									{
										path = null;
									}
								}
								if (path != null)
								{
									stencil.StencilPath = path;
								}

								// The template is resolved separately from the stencil, so a
								// stencil path can be found while the template remains unset, or
								// the other way round.
								if (!File.Exists(templatePath))
								{
									templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_14, visioApp.VisioFolder, languageCode);
									if (!File.Exists(templatePath))
									{
										templatePath = null;
									}
								}
								if (templatePath != null)
								{
									stencil.TemplatePath = templatePath;
								}

							}
							else if (visioApp.VisioVersion == VisioVersion.v2003)
							{
								// 2003
								path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_11, visioApp.VisioFolder, languageCode);
								templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_11, visioApp.VisioFolder, languageCode);
								if (!File.Exists(path))
								{
									path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_11, visioApp.VisioFolder, languageCode);
									if (!File.Exists(path))
									{
										path = null;
									}
								}
								if (path != null)
								{
									stencil.StencilPath = path;
								}
								if (!File.Exists(templatePath))
								{
									templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_11, visioApp.VisioFolder, languageCode);
									if (!File.Exists(templatePath))
									{
										templatePath = null;
									}
								}
								if (templatePath != null)
								{
									stencil.TemplatePath = templatePath;
								}
							}
							else if (visioApp.VisioVersion == VisioVersion.v2007)
							{
								path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_11, visioApp.VisioFolder, languageCode);
								templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_11, visioApp.VisioFolder, languageCode);
								if (!File.Exists(path))
								{
									path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_11, visioApp.VisioFolder, languageCode);
									if (!File.Exists(path))
									{
										path = null;
									}
								}
								if (path != null)
								{
									stencil.StencilPath = path;
								}

								if (!File.Exists(templatePath))
								{
									templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_11, visioApp.VisioFolder, languageCode);
									if (!File.Exists(templatePath))
									{
										templatePath = null;
									}
								}
								if (templatePath != null)
								{
									stencil.TemplatePath = templatePath;
								}
							}
							else if (visioApp.VisioVersion == VisioVersion.v2002)
							{
								path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_METRICS_10, visioApp.VisioFolder, languageCode);
								templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_METRICS_10, visioApp.VisioFolder, languageCode);
								if (!File.Exists(path))
								{
									path = string.Format(VISIO_BASIC_FLOWCHART_STENCIL_PATH_UNITS_10, visioApp.VisioFolder, languageCode);
									if (!File.Exists(path))
									{
										path = null;
									}
								}
								if (path != null)
								{
									stencil.StencilPath = path;
								}

								if (!File.Exists(templatePath))
								{
									templatePath = string.Format(VISIO_BASIC_FLOWCHART_TEMPLATE_PATH_UNITS_10, visioApp.VisioFolder, languageCode);
									if (!File.Exists(templatePath))
									{
										templatePath = null;
									}
								}
								if (templatePath != null)
								{
									stencil.TemplatePath = templatePath;
								}
							}
						}
						else if (stencil.Name == VISIO_BPMN_DIAGRAM_STENCIL_NAME)
						{
							// Only the 2010 version gets path resolution for the BPMN stencil; for
							// other versions its paths stay empty.
							if (visioApp.VisioVersion == VisioVersion.v2010)
							{
								path = string.Format(VISIO_BPMN_DIAGRAM_STENCIL_PATH_METRICS_14, visioApp.VisioFolder, languageCode);
								templatePath = string.Format(VISIO_BPMN_DIAGRAM_TEMPLATE_PATH_METRICS_14, visioApp.VisioFolder, languageCode);

								if (!File.Exists(path))
								{
									path = string.Format(VISIO_BPMN_DIAGRAM_STENCIL_PATH_UNITS_14, visioApp.VisioFolder, languageCode);
									if (!File.Exists(path))
									{
										path = null;
									}
								}
								if (path != null)
								{
									stencil.StencilPath = path;
								}

								if (!File.Exists(templatePath))
								{
									templatePath = string.Format(VISIO_BPMN_DIAGRAM_TEMPLATE_PATH_UNITS_14, visioApp.VisioFolder, languageCode);
									if (!File.Exists(templatePath))
									{
										templatePath = null;
									}
								}
								if (templatePath != null)
								{
									stencil.TemplatePath = templatePath;
								}
							}
						}
					}

					// The export section maps BPMN element type names (source) to Visio master
					// names (target); GetVisioMaster relies on these keys.
					XmlNode exportNode = mapNode.SelectSingleNode("export");
					if (exportNode != null)
					{
						foreach (XmlNode element in exportNode.ChildNodes)
						{
							// Comment and whitespace nodes are skipped; every other child must
							// have both source and target attributes.
							if (element.NodeType != XmlNodeType.Comment &&
								element.NodeType != XmlNodeType.Whitespace)
							{
								VisioStencilMapEntry mapEntry = new VisioStencilMapEntry();
								mapEntry.Source = element.Attributes["source"].Value;
								mapEntry.Target = element.Attributes["target"].Value;
								// Keyed by source through Dictionary.Add, so a repeated source
								// within one section throws ArgumentException and aborts loading.
								stencil.ExportMapping.Add(mapEntry.Source, mapEntry);
							}

						}
					}

					// The import section maps Visio master names (source) to ElementType names
					// (target), read by GetBPMNElementType.
					XmlNode importNode = mapNode.SelectSingleNode("import");
					if (importNode != null)
					{
						foreach (XmlNode element in importNode.ChildNodes)
						{
							if (element.NodeType != XmlNodeType.Comment &&
								element.NodeType != XmlNodeType.Whitespace)
							{
								VisioStencilMapEntry mapEntry = new VisioStencilMapEntry();
								mapEntry.Source = element.Attributes["source"].Value;
								mapEntry.Target = element.Attributes["target"].Value;
								stencil.ImportMapping.Add(mapEntry.Source, mapEntry);
							}

						}
					}
					// Stencils are appended, so calling LoadStencils again adds a second copy of
					// each entry rather than replacing the list.
					visioStencils.Add(stencil);
				}
			}
		}

		/// <summary>
		/// Saves the Vision stencil user options to a file
		/// </summary>
		public void SaveStencils()
		{
			XmlDocument visioStencilMapping = new XmlDocument();
			FileStream mappingFileStream = null;

			try
			{
				// The whole document is built as text first and parsed with LoadXml before the
				// file is opened, so malformed output throws before FileMode.Create truncates the
				// existing file.
				StringBuilder stdString = new StringBuilder();
				// Values are escaped before they are inserted into the XML text, so a quote,
				// ampersand or angle bracket in a name or path is kept as text.
				stdString.AppendFormat("<mapping defaultStencil=\"{0}\">", System.Security.SecurityElement.Escape(DefaultVisioStencilName));

				foreach (VisioStencil stencil in this.VisioStencils)
				{
					// The two built-in stencils are written with only their name, so on the next
					// load their paths are empty and get resolved again from the install folder.
					if (stencil.Name == VISIO_BASIC_FLOWCHART_STENCIL_NAME || stencil.Name == VISIO_BPMN_DIAGRAM_STENCIL_NAME)
					{
						stdString.AppendFormat("<stencil name=\"{0}\">", stencil.Name, stencil.StencilPath, stencil.TemplatePath);
					}
					else
					{
						stdString.AppendFormat("<stencil name=\"{0}\" stencilPath=\"{1}\" templatePath=\"{2}\">", System.Security.SecurityElement.Escape(stencil.Name), System.Security.SecurityElement.Escape(stencil.StencilPath), System.Security.SecurityElement.Escape(stencil.TemplatePath));
					}
					
					stdString.Append("<import>");
					// Import entries are written before export entries; LoadStencils finds each
					// section by name, so the order does not matter when reading.
					foreach (var element in stencil.ImportMapping)
					{
						stdString.AppendFormat("<element source=\"{0}\" target=\"{1}\" />",
							System.Security.SecurityElement.Escape(element.Value.Source), System.Security.SecurityElement.Escape(element.Value.Target));
					}
					stdString.Append("</import>");

					stdString.Append("<export>");
					foreach (var element in stencil.ExportMapping)
					{
						stdString.AppendFormat("<element source=\"{0}\" target=\"{1}\" />",
							System.Security.SecurityElement.Escape(element.Value.Source), System.Security.SecurityElement.Escape(element.Value.Target));
					}
					stdString.Append("</export>");

					stdString.Append("</stencil>");
				}
				stdString.Append("</mapping>");

				visioStencilMapping.LoadXml(stdString.ToString());

				string mappingFile = Path.Combine(UserSettingsProvider.LocalSettingsPath, VISIO_STENCIL_MAPPING_FILE_PATH);
				// FileMode.Create replaces any existing mapping file entirely.
				mappingFileStream = new FileStream(mappingFile, FileMode.Create, FileAccess.Write);
				visioStencilMapping.Save(mappingFileStream);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (mappingFileStream != null)
				{
					mappingFileStream.Close();
				}
			}
		}

		/// <summary>
		/// Gets the BPMN element type based on a Visio shape's master name
		/// </summary>
		/// <param name="masterName">Stencil master name</param>
		/// <returns>The BPMN element type</returns>
		public ElementType GetBPMNElementType(string masterName)
		{
			// Calling the property refreshes the defaultVisioStencil field, which the name checks
			// below read directly; a default stencil must be resolvable for this method to work.
			VisioStencil stencil = this.DefaultVisioStencil;

			//mircrosoft visio attach parent name
			if (masterName.Contains("."))
			{
				// Visio can add a suffix after a dot to a master name, so everything from the
				// first dot on is cut; for example Process.12 becomes Process.
				masterName = masterName.Substring(0, masterName.IndexOf("."));
			}

			// For this named stencil, any connector whose name starts with Sequence Flow or
			// Dynamic connector is looked up under the single key Sequence Flow.
			if (defaultVisioStencil.Name == "ITP Process Modeler")
			{
				if (masterName.StartsWith("Sequence Flow"))
				{
					masterName = "Sequence Flow";
				}
				else if (masterName.StartsWith("Dynamic connector"))
				{
					masterName = "Sequence Flow";
				}
			}

			// For the basic flowchart stencil, translated master names are mapped to the names
			// used as keys in its import table.
			if (defaultVisioStencil.Name == VISIO_BASIC_FLOWCHART_STENCIL_NAME)
			{
				// The dot has already been cut off above, so names are compared without the suffix.
				if (masterName.StartsWith("Conector dinámico"))
				{
					masterName = "Dynamic connector";
				}
				else if (masterName == "Proceso")
				{
					masterName = "Process";
				}
				else if (masterName == "Proceso predefinido")
				{
					masterName = "Predefined process";
				}
				else if (masterName.StartsWith("Master.166"))
				{
					masterName = "Document";
				}
				else if (masterName == "Documento")
				{
					masterName = "Document";
				}
			}

			// Any master name without an import entry is treated as a plain Task instead of
			// failing.
			if (!DefaultVisioStencil.ImportMapping.ContainsKey(masterName))
			{
				return ElementType.Task;
			}

			string targetValue = DefaultVisioStencil.ImportMapping[masterName].Target;

			// An entry with an empty target also falls back to Task.
			if (string.IsNullOrEmpty(targetValue))
			{
				return ElementType.Task;
			}
			// The target must be the exact name of an ElementType member; any other text makes
			// Enum.Parse throw ArgumentException.
			return (ElementType)Enum.Parse(typeof(ElementType), targetValue);
		}

		/// <summary>
		/// Gets the master shape for the element.
		/// </summary>
		/// <param name="element">Element to find a master</param>
		/// <returns>The master shape</returns>
		public Master GetVisioMaster(BusinessEntities.BPMN20.GraphicalElementBase element)
		{
			// The element type's enum name is the key into the export table, the reverse direction
			// of GetBPMNElementType.
			string type = element.ElementType.ToString();

			if (string.IsNullOrEmpty(type))
			{
				throw new VisioException(VisioExceptionType.ElementMasterNotFound, type);
			}

			// The type must have an export entry; Dictionary's indexer throws KeyNotFoundException
			// for a missing key.
			string masterName = this.DefaultVisioStencil.ExportMapping[type].Target;

			// A mapped type with an empty target has no shape to draw, and callers get null.
			if (string.IsNullOrEmpty(masterName))
			{
				return null;
			}

			try
			{
				// GetMaster itself returns null when the stencil has no master of that name, so a
				// null result here can also mean a missing master.
				return this.DefaultVisioStencil.GetMaster(masterName);
			}
			catch (Exception)
			{
				throw new VisioException(VisioExceptionType.VisioShapeNotFound, masterName);
			}
		}

		/// <summary>
		/// Updates the properties of the default Visio stencil. 
		/// Only the StencilPath and TemplatePath properties are modified.
		/// </summary>
		/// <param name="newStencil">Stencil with new StencilPath and TemplatePath properties</param>
		public void UpdateDefaultStencilProperties(VisioStencil newStencil)
		{
			VisioStencil stencil = this.DefaultVisioStencil;
			// Does nothing when no default stencil resolves.
			if (stencil != null)
			{
				// Changes are only in memory until SaveStencils runs, and for the two built-in
				// stencil names SaveStencils does not write these paths.
				stencil.StencilPath = newStencil.StencilPath;
				stencil.TemplatePath = newStencil.TemplatePath;
			}
		}

		#endregion

	}
}
