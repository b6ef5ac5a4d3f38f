/*
 * Describes a search form: a container bound to an entity whose result columns come from the
 * <result> element. Each child of <result> is read as a RenderDefinition, ContainerDefinition or
 * UserFieldDefinition by its element name (column, container or userfield).
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    /// <summary>
    /// SearchFormDefinition
    /// </summary>
    [XmlRootAttribute("searchForm")]
    public class SearchFormDefinition : ContainerDefinition
    {
        private string _entity;
        private List<RenderDefinition> _results;

        [XmlAttribute("entity")]
        public string Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        // Xpath: searchForm/result[i]
        [XmlArray("result")]
        [XmlArrayItem("column", typeof(RenderDefinition))]
        [XmlArrayItem("container", typeof(ContainerDefinition))]
        [XmlArrayItem("userfield", typeof(UserFieldDefinition))]
        public List<RenderDefinition> Results
        {
            get { return _results; }
            set { _results = value; }
        }

        /// <summary>
        /// Creates Results on first use; the list is null until this call or deserialization fills
        /// it.
        /// </summary>
        public void AddResult(RenderDefinition render)
        {
            if (_results == null)
            {
                _results = new List<RenderDefinition>();
            }
            _results.Add(render);
        }
    }
}
