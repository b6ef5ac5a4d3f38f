/*
 * Maps a <searchForm> element whose idSearchForm attribute names a search form, keeping the value
 * as read.
 */
using System;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [XmlRoot("searchForm")]
    public class ControlSearchFormDefinition
    {
        private String _id = null;

        [XmlAttribute("idSearchForm")]
        public String idSearchForm
        {
            get { return _id; }
            set { _id = value; }
        }
    }
}
