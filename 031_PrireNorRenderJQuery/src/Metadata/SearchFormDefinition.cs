/*
 * Maps a searchForm XML element, keeping its idSearchForm attribute as a plain string that is not
 * parsed as a Guid.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.Render.JQuery.Metadata
{
    
    
    [Serializable]
    [XmlRoot("searchForm")]
    public class SearchFormDefinition
    {
        
        private string _guidSearchForm;

        [XmlAttribute("idSearchForm")]
        public string GuidSearchForm
        {
            get { return _guidSearchForm; }
            set { _guidSearchForm = value; }
        }
    }
}
