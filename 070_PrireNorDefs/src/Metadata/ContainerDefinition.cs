/*
 * Describes a render that holds other renders. When XML is read, each child under <renders>
 * becomes a RenderDefinition, ContainerDefinition or UserFieldDefinition according to its element
 * name (render, container or userfield), so containers can nest to any depth. The i18n element
 * carries this container's localized strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [XmlRoot("container")]
    public class ContainerDefinition : RenderDefinition
    {
        private List<RenderDefinition> _renders = null;
        private I18n _i18n = null;

        // Xpath: container/i18n
        [XmlElement("i18n")]
        public I18n I18n
        {
            get { return _i18n; }
            set { _i18n = value; }
        }

        // Xpath: container/renders
        [XmlArray("renders")]
        [XmlArrayItem("render", typeof(RenderDefinition))]
        [XmlArrayItem("container", typeof(ContainerDefinition))]
        [XmlArrayItem("userfield", typeof(UserFieldDefinition))]
        public List<RenderDefinition> Renders
        {
            get { return _renders; }
            set { _renders = value; }
        }

        /// <summary>
        /// Creates the list on first use, because it stays null until deserialization or this call
        /// fills it. Items are appended with no duplicate check.
        /// </summary>
        public void AddRender(RenderDefinition render)
        {
            if (_renders == null)
            {
                _renders = new List<RenderDefinition>();
            }
            _renders.Add(render);
        }
    }
}
