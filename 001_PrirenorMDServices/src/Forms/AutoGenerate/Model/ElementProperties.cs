using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    /// <summary>
    /// This is the "properties" object of one form element. Each member maps to the JSON key named
    /// in its attribute. A member left null is not written by JsonSerialize.
    /// </summary>
    public class ElementProperties
    {
        [JsonProperty("xpath")]
        public MDBASXpath Xpath { get; set; }

        [JsonProperty("data")]
        public MDBASFilter Data { get; set; }

        [JsonProperty("xpathfunction")]
        public string XpathFunction { get; set; }

        [JsonProperty("fixedDisplayName")]
        public string FixedDisplayName { get; set; }

        [JsonProperty("localizableString")]
        public string LocalizableString { get; set; }

        [JsonProperty("datatype")]
        public int? Datatype { get; set; }

        [JsonProperty("editable")]
        public MDBASFixedValue Editable { get; set; }

        [JsonProperty("required")]
        public MDBASFixedValue Required { get; set; }

        [JsonProperty("defaultvalue")]
        public MDBASFixedValue DefaultValue { get; set; }

        [JsonProperty("isUserPreference")]
        public bool? IsUserPreference { get; set; }

        /// <summary>
        /// Set the property delete.
        /// </summary>
        [JsonProperty("delete")]
        public MDBASDelete Delete { get; set; }

        /// <summary>
        /// This property is used, for grid element. Set displayType is Check.
        /// </summary>
        [JsonProperty("display")]
        public string Display { get; set; }

        /// <summary>
        /// This property, is used in element textbox.
        /// </summary>
        [JsonProperty("regularexpression")]
        public MDBASRegularexpression Regularexpression { get; set; }

        /// <summary>
        /// This property is used in fact and dynamic form.
        /// </summary>
        [JsonProperty("isextended")]
        public bool? Isextended { get; set; }

        /// <summary>
        /// This property is user in element textbox. Width is string.
        /// </summary>
        [JsonProperty("width")]
        public string Width { get; set; }

        /// <summary>
        /// This property is use in element number.
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// This property is use in element upload and image.
        /// </summary>
        [JsonProperty("displaytype")]
        public string DisplayType { get; set; }

        [JsonProperty("helptext")]
        public MDBASHelpText HelpText { get; set; }

        public ElementProperties() { }

        /// <summary>
        /// Binds the element to an attribute path of the owning entity.
        /// </summary>
        public ElementProperties(string xpath, System.Guid guidEntity)
        {
            Xpath = new MDBASXpath(xpath, guidEntity, null, false);
        }

        /// <summary>
        /// Combos and containers also record the entity whose records supply their options or rows.
        /// </summary>
        public ElementProperties(string xpath, System.Guid guidEntity, System.Guid relatedEntity)
        {
            Xpath = new MDBASXpath(xpath, guidEntity, null, false);
            Xpath.RelatedEntity = new MDBASObjectReference(relatedEntity);
        }

        /// <summary>
        /// The filter is scoped to the owning entity, not to a related one.
        /// </summary>
        public ElementProperties(string xpath, System.Guid guidEntity, string filter)
        {
            Xpath = new MDBASXpath(xpath, guidEntity, null, false);
            // Data is built from guidEntity, not from a related entity.
            Data = new MDBASFilter(guidEntity, filter);
        }

    }
}
