/*
 * Maps a <searchForms> element. The entity, allEntitySearches and defaultSearchForm attributes are
 * kept as plain strings, and the text of each <searchForm> child is collected into SearchForm.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
	[XmlRoot("searchForms")]
	public class ControlSearchFormsDefinition
	{
		private string _entity;
		private string _allEntitySearches;
		private string _defaultSearchForm;
		private List<string> _searchForm;

		#region Properties
		
		[XmlAttribute("entity")]
		public string Entity
		{
			get { return _entity; }
			set { _entity = value; }
		}

		[XmlAttribute("allEntitySearches")]
		public string AllEntitySearches
		{
			get { return _allEntitySearches; }
			set { _allEntitySearches = value; }
		}

		[XmlAttribute("defaultSearchForm")]
		public string DefaultSearchForm
		{
			get { return _defaultSearchForm; }
			set { _defaultSearchForm = value; }
		}

		/// <summary>
		/// No wrapper element is used, and the backing field has no initializer, so the list can be
		/// null when nothing has filled it.
		/// </summary>
		[XmlElement("searchForm")]
		public List<string> SearchForm
		{
			get { return _searchForm; }
			set { _searchForm = value; }
		}
		#endregion Properties
	}
}
