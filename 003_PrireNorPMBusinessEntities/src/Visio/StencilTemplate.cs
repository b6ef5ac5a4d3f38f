using System;
using System.Xml.Serialization;

namespace PrireNor.PM.BusinessEntities.Visio
{
    /// <summary>
    /// A Visio stencil of the mapping file: its template and stencil files and the shape
    /// translations used on import and on export.
    /// </summary>
    [Serializable()]
    public class StencilTemplate
    {
        private ElementTemplateCollection _importItems;
        private ElementTemplateCollection _exportItems;

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("templatePath")]
        public string TemplatePath { get; set; }

        [XmlAttribute("stencilPath")]
        public string StencilPath { get; set; }

        /// <summary>
        /// Visio master name (Source) to element type (Target), used on import.
        /// </summary>
        [XmlArray("import"), XmlArrayItem("element")]
        public ElementTemplateCollection ImportItems
        {
            get
            {
                if (_importItems == null)
                    _importItems = new ElementTemplateCollection();
                return _importItems;
            }
            set { _importItems = value; }
        }

        /// <summary>
        /// Element type (Source) to Visio master name (Target), used on export.
        /// </summary>
        [XmlArray("export"), XmlArrayItem("element")]
        public ElementTemplateCollection ExportItems
        {
            get
            {
                if (_exportItems == null)
                    _exportItems = new ElementTemplateCollection();
                return _exportItems;
            }
            set { _exportItems = value; }
        }
    }

    /// <summary>
    /// One shape translation of a stencil: Source is translated into Target.
    /// </summary>
    [Serializable()]
    public class ElementTemplate
    {
        [XmlAttribute("source")]
        public string Source { get; set; }

        [XmlAttribute("target")]
        public string Target { get; set; }
    }
}
