using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PrireNor.Defs.Validations.Runtime;

namespace PrireNor.Defs.Metadata
{
	/// <summary>
	/// Definition of an StringLanguage value
	/// </summary>
	[Serializable]
	public class StringLanguageValue {
		private string _text;
		private string _language;

		/// <summary>
		/// value
		/// </summary>
		[XmlText]
		public string Text {
			get { return _text; }
			set { _text = value; }
		}

		/// <summary>
		/// language
		/// </summary>
		[XmlAttribute("language")]
		public string Language {
			get { return _language; }
			set { _language = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringLanguageValue"/> class. 
		/// </summary>
		public StringLanguageValue() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="StringLanguageValue"/> class. 
		/// </summary>
		public StringLanguageValue(string value) {
			// The single-argument form leaves Language null, so the text carries no language
			// attribute when serialized.
			_text = value;
			_language = null;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StringLanguageValue"/> class. 
		/// </summary>
		public StringLanguageValue(string value, string language) {
			_text = value;
			_language = language;
		}
	}

	/// <summary>
	/// Metadata definition BUSINESS LOGIC
	/// </summary>
	[XmlRoot("template")]
	public class TemplateDefinition : ContainerDefinition {
		private String _name;
		private String _description;
		private string _entity;
		private string _scopeDefinition;
		/// <summary>
		/// These flags have no property, so they stay false and never round-trip through XML.
		/// </summary>
		private bool _isAdministrable;
		private bool _isReusable;

		/// <summary>
		/// The action, validation and button lists are never exposed through a property here, so
		/// XmlSerializer neither reads nor writes them.
		/// </summary>
		private List<RuntimeAction> _actions;
		private List<RuntimeValidation> _validations;
		private List<RuntimeGridValidation> _serverValidations;
		private List<RenderDefinition> _buttons;

		/// <summary>
		/// Name of template
		/// </summary>
		[XmlAttribute("name")]
		public String Name {
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Non-mandatory description of the template
		/// </summary>
		[XmlAttribute("description")]
		public String Description {
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Represents the class that the template must be formed of
		/// </summary>
		[XmlAttribute("entity")]
		public string Entity {
			get {
				return _entity;
			}
			set {
				_entity = value;
			}
		}

		/// <summary>
		/// XPath to entity that the template applies for
		/// </summary>
		[XmlAttribute("scopeDefinition")]
		public string ScopeDefinition {
			get {
				return _scopeDefinition;
			}
			set {
				_scopeDefinition = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TemplateDefinition"/> class. 
		/// </summary>
		public TemplateDefinition() { }
	}
}
