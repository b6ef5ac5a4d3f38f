/*
 * Describes a <form> child of a render: a named reference to a form with an optional validation
 * rule, all kept as raw attribute strings. RenderDefinition keeps these in a PropertyCollection
 * keyed by Name.
 */
using System.Xml.Serialization;

namespace PrireNor.Defs.Metadata
{
    [XmlRoot("form")]
    public class FormPropertyDefinition : IPropertyDefinition
    {
        private string _form = null;
        private string _name = null;
        private string _validationRule = null;

        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute("form")]
        public string Form
        {
            get { return _form; }
            set { _form = value; }
        }

        [XmlAttribute("validationRule")]
        public string ValidationRule
        {
            get { return _validationRule; }
            set { _validationRule = value; }
        }
    }
}
