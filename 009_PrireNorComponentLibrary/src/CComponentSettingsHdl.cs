using System;
using System.Configuration;
using System.Collections;
using System.Xml;

namespace PrireNor.ComponentLibrary
{
	/// <summary>
	/// This class is the middle object to export and import the settings section
	/// in the application configuration file
	/// </summary>
	public class CComponentLibrarySettings
	{
		private ArrayList components;

		/// <summary>
		/// The array of components settings
		/// </summary>
		public ArrayList Components{			get	{return components;}		}
		
		/// <summary>
		/// The main constructor
		/// </summary>
		public CComponentLibrarySettings()
		{
			// The list starts empty, so a section with no element children yields no components
			// rather than null.
			components = new ArrayList();
		}
	}

	/// <summary>
	/// This class defines one element in the component library. It has two attributes:
	/// the assembly name and the namespaces.
	/// </summary>
	internal class CComponentLibrarySettingsEntry
	{
		private string sAssemblyName;
		private string[] sNamespaces;

		/// <summary>
		/// The Assembly Name string. e.g. PrireNor.Controls
		/// </summary>
		public string AssemblyName{			get {return sAssemblyName;}		}

		/// <summary>
		/// The namespaces array contained into the assembly
		/// </summary>
		public string[] Namespaces {get{return sNamespaces;}}

		/// <summary>
		/// Main constructor
		/// </summary>
		/// <param name="sAssemblyName">The component (DLL) name</param>
		/// <param name="sNamespaces">The list of namespaces</param>
		public CComponentLibrarySettingsEntry(string sAssemblyName, string[] sNamespaces)
		{
			this.sAssemblyName = sAssemblyName;
			this.sNamespaces = sNamespaces;
		}
	}

	/// <summary>
	/// Handles the application configuration file to build a component library settings XML element
	/// </summary>
	public class CComponentLibrarySectionHandler : IConfigurationSectionHandler
	{
		#region IConfigurationSectionHandler Members

		/// <summary>
		/// Returns the component library settings read from a section of the configuration file
		/// </summary>
		public virtual object Create(object parent, object configContext, XmlNode section)
		{
			// Each call builds a new settings object, and the parent argument is not merged in, so
			// only this section's entries appear.
			CComponentLibrarySettings oSettings = null;

			oSettings = new CComponentLibrarySettings();

			foreach(XmlNode xmlChild in section.ChildNodes)
			{
				// Comments, whitespace and other non-element nodes are skipped; every element
				// child is treated as an entry whatever its tag name.
				if(xmlChild.NodeType == XmlNodeType.Element)
				{
					// Namespaces is read before assemblyName, so an element missing both
					// attributes reports the namespaces attribute. Split does not trim, so "A, B"
					// yields "A" and " B".
					string[] arrayNamespaces = ConfigHelper.GetArrayValue(xmlChild, "namespaces");
					string assemblyName = ConfigHelper.GetStringValue(xmlChild, "assemblyName");
					oSettings.Components.Add(new CComponentLibrarySettingsEntry(assemblyName, arrayNamespaces));
				}
			}
			return oSettings;
		}
		#endregion
	}

	internal class ConfigHelper
	{
		/// <summary>
		/// Devuelve el valor de un atributo especificado
		/// </summary>
		public static string GetStringValue(XmlNode node, string sAttribute)
		{
			string sValue = String.Empty;

			// A present but empty attribute passes this check and returns an empty string.
			XmlNode itemNode = node.Attributes.GetNamedItem(sAttribute);
			if(itemNode == null)
			{
				// The resource lookup supplies a localized message, with the English text as the
				// fallback; {0} receives the attribute name.
				throw new System.ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CComponentSettinhHdl_AttriRequired", "Node attribute required: {0}"),sAttribute));
			}

			sValue = itemNode.Value;
			return sValue;
		}

		/// <summary>
		/// Devuelve el valor de un atributo especificado, separado por comas, como un arreglo de strings
		/// </summary>
		public static string[] GetArrayValue(XmlNode node, string sAttribute)
		{
			string[] arrayResults;
			
			XmlNode itemNode = node.Attributes.GetNamedItem(sAttribute);
			if(itemNode == null)
			{
				throw new System.ApplicationException(string.Format(Prirenor.UtilCommon.CResources.GetResourceString("CComponentSettinhHdl_AttriRequired", "Node attribute required: {0}"),sAttribute));
			}
			
			// Split keeps empty pieces: an empty attribute gives one empty string, and "A,,B"
			// gives "A", "", "B".
			arrayResults = itemNode.Value.Split(',');
			return arrayResults;

		}
	}
}
