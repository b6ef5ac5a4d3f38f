using System;
using System.Xml.Serialization;

namespace PrireNor.Render.JQuery.Metadata
{
    /// <summary>
    /// Maps a form alias to a form id. The id is read from the XML attribute "form", not "idForm".
    /// </summary>
    [Serializable]
    [XmlRoot("form")]
    public class ControlFormDefinition
    {
        private string _name;
        /// <summary>
        /// Gets or sets the name of the form alias.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Kept as a string; it is not parsed as a Guid here.
        /// </summary>
        private string _idForm;
        /// <summary>
        /// Gets or sets the id of the form.
        /// </summary>
        [XmlAttribute("form")]
        public string IdForm
        {
            get { return _idForm; }
            set { _idForm = value; }
        }

        private string _validationRule;
        /// <summary>
        /// Gets or sets the validation of the form.
        /// </summary>
        [XmlAttribute("validationRule")]
        public string ValidationRule
        {
            get { return _validationRule; }
            set { _validationRule = value; }
        }
    }
}
