/*
 * Models one node of a generated form definition: a render type, a fresh random identifier, a
 * display order and a properties object serialized as JSON. The constructor chosen decides which
 * properties shape is built, and the "decimal" render type is mapped to a number with decimal
 * settings. The Set methods then fill or replace single property entries. Every Set method writes
 * through properties, so it needs an object built by one of these constructors.
 */
using System;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Newtonsoft.Json;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    public class Element
    {

        /// <summary>
        ///     Type of the element
        /// </summary>
        public string type { get; set; }

        /// <summary>
        ///     Element identifier
        /// </summary>
        public Guid guid { get; set; }

        /// <summary>
        ///     Elemnt properties
        /// </summary>
        public ElementProperties properties { get; set; }

        public int DisplayOrder { get; set; }


        /// <summary>
        /// Used by containers that bind no data: properties holds no xpath, so only display
        /// settings can be filled in later.
        /// </summary>
        protected Element(string rendertype)
        {
            Initialize(rendertype);
            properties = new ElementProperties();
        }

        /// <summary>
        ///     Constructor for a basic element (text, date, number, money)
        /// </summary>
        /// <param name="rendertype">Rendertype of the element</param>
        /// <param name="xpath">xpath</param>
        /// <param name="guidEntity">Entity owner</param>
        public Element(string rendertype, string xpath, System.Guid guidEntity)
        {
            // Example: rendertype "decimal" yields DecimalElementProperties with decimals allowed
            // and two places, then type becomes "number"; any other value such as "date" keeps
            // plain properties and its own type.
            properties = (rendertype == "decimal") ? new DecimalElementProperties(xpath, guidEntity) : new ElementProperties(xpath, guidEntity);
            rendertype = (rendertype == "decimal") ? "number" : rendertype;
            Initialize(rendertype);
        }

        /// <summary>
        ///     Constructor for a combo box or a group
        /// </summary>
        /// <param name="rendertype">Rendertype of the element</param>
        /// <param name="xpath">xpath</param>
        /// <param name="guidEntity">Entity owner</param>
        public Element(string rendertype, string xpath, System.Guid guidEntity, System.Guid relatedEntity)
        {
            Initialize(rendertype);
            properties = new ElementProperties(xpath, guidEntity, relatedEntity);

        }

        public Element(string rendertype, string xpath, System.Guid guidEntity, string filter)
        {
            Initialize(rendertype);
            properties = new ElementProperties(xpath, guidEntity, filter);
        }

        /// <summary>
        /// Binds to a related entity like the combo constructor and also attaches a data filter for
        /// the owning entity; the filter is set here because the related-entity properties
        /// constructor leaves Data empty.
        /// </summary>
        public Element(string rendertype, string xpath, System.Guid guidEntity, System.Guid relatedEntity, string filter)
        {
            Initialize(rendertype);
            properties = new ElementProperties(xpath, guidEntity, relatedEntity);
            properties.Data = new MDBASFilter(guidEntity, filter);
        }

        public void SetXpathFunction(string xpathFunction)
        {
            properties.XpathFunction = xpathFunction;
        }

        public void SetFixedDisplayName(string fixedDisplayName)
        {
            properties.FixedDisplayName = fixedDisplayName;
        }

        public void SetLocalizableString(string localizableString)
        {
            properties.LocalizableString = localizableString;
        }

        public void SetDataType(int datatype)
        {
            properties.Datatype = datatype;
        }

        public void SetEditable(MDBASFixedValue editable)
        {
            properties.Editable = editable;
        }

        public void SetRequired(MDBASFixedValue required)
        {
            properties.Required = required;
        }

        public void SetDefaultValue(MDBASFixedValue defaultValue)
        {
            properties.DefaultValue = defaultValue;
        }

        public void SetRegularExpression(Guid elementGuid)
        {
            // The message key is built from the given guid, as "<guid>:regularexpression.message",
            // with an English fallback and an empty language set.
            I18N i18n = new I18N();
            i18n.Uri = string.Format("{0}:regularexpression.message", elementGuid);
            i18n.Default = "The value has invalid characters";
            i18n.Languages = new Langs();

            Message message = new Message();
            message.I18N = i18n;

            MDBASRegularexpression regularexpression = new MDBASRegularexpression();
            // Accepts one or more visible ASCII characters from '!' to '~', so spaces and
            // non-ASCII letters fail validation.
            regularexpression.expression = @"^(?=[!-~])[!-~]+$";
            regularexpression.message = message;

            properties.Regularexpression = regularexpression;
        }

        public void SetDeleteProperty(bool allowdelete)
        {
            properties.Delete = new MDBASDelete(allowdelete);
        }

        public void SetDataProperty(Guid guidEntity, string filter)
        {
            properties.Data = new MDBASFilter(guidEntity, filter);
        }
        public void SetHelpText(Guid elementGuid, string defaultMsg)
        {
            // Unlike the regular-expression message, Languages is left null here, so JsonSerialize
            // drops that key from the output.
            var i18n = new I18N()
            {
                Uri = string.Format("{0}:helptext", elementGuid),
                Default = defaultMsg,
                Languages = null
            };
            var helpText = new MDBASHelpText()
            {
                I18N = i18n
            };
            properties.HelpText = helpText;
        }

        /// <summary>
        /// Each call draws a new Guid, so two elements built from the same attribute never share an
        /// identifier.
        /// </summary>
        private void Initialize(string rendertype)
        {
            type = rendertype;
            guid = System.Guid.NewGuid();
        }
    }
}
