using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    /// <summary>
    /// The form's root container, always of type "form" and not bound to an attribute.
    /// </summary>
    internal class FormContainer : Container
    {
        /// <summary>
        ///     List of rules render on expanded
        /// </summary>
        public new List<Element> elements { get; set; }

        /// <summary>
        ///     Custom validation added by user for the form
        /// </summary>
        [JsonProperty("actions")]
        public string Actions { get; set; }


        /// <summary>
        ///     Custom actions added by user for the form
        /// </summary>
        [JsonProperty("validations")]
        public string Validations { get; set; }

        public FormContainer() : base("form")
        {
            // The list starts empty, not null, so elements can be added right away.
            elements = new List<Element>();
        }
    }
}
