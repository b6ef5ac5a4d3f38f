using System;
using System.Xml;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    /// <summary>
    /// SearchFormResultDefinition
    /// Xpath: searchForm/result[i]
    /// </summary>
    [Serializable()]
    [XmlRoot("column")]
    public class SearchFormResultDefinition
    {
        private string _xPath = null;
        private int _dataType;
        private string _caption = null;
        private string _guid = null;

        /// <summary>
        /// Gets or sets Xpath reference
        /// XPath: searchForm/result[i]/xpath
        /// </summary>
        [XmlElement("xpath")]
        public string XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// Gets or sets DataType reference
        /// Xpath: searchForm/result[i]/dataType
        /// </summary>
        [XmlElement("dataType")]
        public int DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// Gets or sets Caption reference
        /// Xpath: searchForm/result[i]/caption
        /// </summary>
        [XmlElement("caption")]
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Gets or sets Guid reference - Session GUID
        /// Xpath: searchForm/result[i]/guid
        /// </summary>
        [XmlAttribute("guid")]
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
    }
}
