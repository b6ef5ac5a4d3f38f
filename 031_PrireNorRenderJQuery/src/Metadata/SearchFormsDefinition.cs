/*
 * Maps a searchForms XML element: an entity attribute, a flag for all entity searches, a default
 * search form attribute, and a list of searchForm children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Render.JQuery.Metadata
{
    [System.Serializable]
    [XmlRoot("searchForms")]
    public class SearchFormsDefinition
    {
        private string _entity;
        [XmlAttribute("entity")]
        public string Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }
        /// <summary>
        /// When the attribute is missing, this stays false. When present, it must be an XML
        /// boolean.
        /// </summary>
        private bool _allEntitySearches;
        [XmlAttribute("allEntitySearches")]
        public bool AllEntitySearches
        {
            get { return _allEntitySearches; }
            set { _allEntitySearches = value; }
        }
        /// <summary>
        /// This is not initialized, so it is null unless it is assigned or the serializer reads
        /// searchForm children. Each child's text content becomes one string.
        /// </summary>
        private List<string> _forms;
        [XmlElement("searchForm")]
        public List<string> Forms
        {
            get { return _forms; }
            set { _forms = value; }
        }
        private string _defaultSearchForm;
        [XmlAttribute("defaultSearchForm")]
        public string DefaultSearchForm
        {
            get { return _defaultSearchForm; }
            set { _defaultSearchForm = value; }
        }
    }
}
