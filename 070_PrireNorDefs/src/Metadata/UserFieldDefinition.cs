using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata {
	/// <summary>
	/// Definition of a user field
	/// </summary>
	[XmlRoot("userfield")]
	[XmlType("userfield")]
	public class UserFieldDefinition: RenderDefinition {
		/// <summary>
		/// Guid and name have no property, so they are not serialized.
		/// </summary>
		private Guid _guid;
		private string _name;

		/// <summary>
		/// The lists are created up front and exposed without setters; XmlSerializer fills them in
		/// place with Add, so they must never be null.
		/// </summary>
		private List<DataType> _dataTypes = new List<DataType>();
		private List<FormPropertyDefinition> _aditionalForms = new List<FormPropertyDefinition>();

		/// <summary>
		/// The list of accepted dataTypes
		/// </summary>
		[XmlArray("dataTypes")]
		[XmlArrayItem("dataType")]
		public List<DataType> DataTypes {
			get {
				return _dataTypes;
			}
		}

		/// <summary>
		/// This forms will be added to xmlForm each time that this userfield is implemented in a template.
		/// This exist for cases which the userfield requires some controls with a special lay out.
		/// </summary>
		[XmlArray("aditionalforms")]
		[XmlArrayItem("aditionalform")]
		public List<FormPropertyDefinition> AditionalForms {
			get {
				return _aditionalForms;
			}
		}
	}

    /// <summary>
    /// Type of data
    /// </summary>
	[XmlType("dataType")]
	public class DataType {
		private string _dataType;

		/// <summary>
		/// Valid DataType for prirenor
		/// </summary>
		[XmlAttribute("dataType")]
		public string Type {
			get { return _dataType; }
			set { _dataType = value; }
		}
	}
}
