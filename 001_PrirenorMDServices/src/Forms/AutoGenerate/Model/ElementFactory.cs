/*
 * Builds form Element trees from entity metadata. CreateElement maps an attribute's attribute type
 * and data type to a render type. The other Create methods call it and then adjust type, labels,
 * defaults, validation or editability for grids, columns, user forms, configuration tabs and
 * preference tabs. Whether labels are localized is decided once from the language-activation
 * setting and held in a static field. CreateConfigurationElement replaces RelatedEntity on some of
 * the attributes it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Services.Forms.AutoGenerate.Helpers;
using Prirenor.MD.Services.Forms.AutoGenerate.Model.MDBAS;
using Prirenor.DA.Defs;
using Vision.Settings;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Forms.AutoGenerate.Model
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    internal class ElementFactory : IElementFactory
    {
        /// <summary>
        /// Read once, when the class is first used; any setting value other than "1" keeps labels
        /// as fixed text, and later setting changes do not reach this field.
        /// </summary>
        private static bool MULTILANGUAGE = CSettingsFactory.Settings["prirenor.override.languageActivation"] == "1";

        /// <summary>
        ///     Create a element from attribute
        /// </summary>
        /// <param name="attribute">Attribute metadata</param>
        /// <param name="guidEntity">Entity owner</param>
        /// <returns>Element</returns>
        public Element CreateElement(Attribute attribute, System.Guid guidEntity, string filter = "", int displayOrder = 0)
        {
            // Upload and Image attribute types win over any data type and return here, before the
            // switch and before the replication check at the end.
            var element = CreateElementByAttributeType(attribute, guidEntity);
            if (element != null)
            {
                element.DisplayOrder = displayOrder;
                return element;
            }

            // Cases are tried in written order, so the guarded ones depend on position: a Boolean
            // attribute stays a check box even if its attribute type is LargeText, while a
            // LargeText Int becomes text before the numeric cases are reached.
            switch (attribute.DataType)
            {
                case EDataType.Boolean:
                    element = new Element("boolean", attribute.Name, guidEntity);
                    element.properties.Display = "check";
                    break;
                case EDataType _ when attribute.AttributeType == EAttributeType.LargeText
                    || attribute.AttributeType == EAttributeType.Html
                    || attribute.AttributeType == EAttributeType.MacroText:
                    element = new Element("text", attribute.Name, guidEntity);
                    break;
                case EDataType.BigInt:
                case EDataType.Int:
                case EDataType.SmallInt:
                case EDataType.TinyInt:
                case EDataType.Real:
                    {
                        // Example: an Int with no related entity renders as "number"; with one and
                        // an empty filter it is a "combo" on that entity, and with filter
                        // "State=1" the combo also carries that filter as data.
                        element = (attribute.RelatedEntity == null) ? new Element("number", attribute.Name, guidEntity) : 
                            ((string.IsNullOrEmpty(filter))?  new Element("combo", attribute.Name, guidEntity, attribute.RelatedEntity.Id) :
                            new Element("combo", attribute.Name, guidEntity, attribute.RelatedEntity.Id, filter));
                    }
                    break;
                case EDataType.Float:
                case EDataType.Numeric:
                case EDataType.Decimal:
                    // The Element constructor turns "decimal" into type "number" with decimal
                    // properties.
                    element = new Element("decimal", attribute.Name, guidEntity);
                    break;
                case EDataType.Money:
                    element = new Element("money", attribute.Name, guidEntity);
                    break;
                case EDataType.DateTime:
                case EDataType.SmallDateTime:
                    element = new Element("date", attribute.Name, guidEntity);
                    break;
                // Sits after the DateTime cases, so a FileDB attribute with a date data type still
                // renders as a date.
                case EDataType _ when attribute.AttributeType == EAttributeType.FileDB
                    || attribute.AttributeType == EAttributeType.FileServer:
                    element = new Element("upload", attribute.Name, guidEntity);
                    break;
                case EDataType.Image:
                    element = new Element("image", attribute.Name, guidEntity);
                    break;
                case EDataType _ when attribute.AttributeType == EAttributeType.SpecialText:
                    element = new Element("text", attribute.Name, guidEntity);
                    element.properties.Isextended = true;
                    break;
                case EDataType _ when attribute.AttributeType == EAttributeType.PasswordRecover:
                    // With a filter this reads RelatedEntity.Id, so the attribute needs a related
                    // entity in that case.
                    element = (string.IsNullOrEmpty(filter)) ? new Element("userPassword", attribute.Name, guidEntity) :  new Element("comboselected", attribute.Name, guidEntity, attribute.RelatedEntity.Id, filter);
                    break;
                default:
                    element = new Element("text", attribute.Name, guidEntity);
                    break;
            }

            element.DisplayOrder = displayOrder;

            // Replicated attributes are made read-only, whatever was chosen above.
            if (attribute.IncludedOnReplication)
            {
                element.properties.Editable = new MDBASFixedValue(false);
            }

            return element;
        }

        /// <summary>
        ///     Create a element from fact
        /// </summary>
        /// <param name="fact">Attribute of metadata</param>
        /// <param name="guidEntity">Entity owner</param>
        /// <returns>Element</returns>
        public Element CreateGridElement(Fact fact, System.Guid guidEntity, string grid = "grid")
        {
            // The grid is a container bound to the fact's name as xpath and to its right-hand
            // entity, with an empty child list for columns.
            return new Container(grid, fact.Name, guidEntity, fact.RightEntity.Id);
        }

        /// <summary>
        ///     Create a element from fact
        /// </summary>
        /// <param name="attribute">attribute Attribute of metadata</param>
        /// <param name="guidEntity">Entity owner</param>
        /// <returns>Element column</returns>
        public Element CreateColumnElement(Attribute attribute, System.Guid guidEntity)
        {

            var element = CreateElement(attribute, guidEntity);
            // Example: an Int attribute without a related entity gives type "columnnumber"; a
            // decimal also gives "columnnumber" because it was already remapped to number.
            element.type = "column" + element.type;

            return element;
        }

        /// <summary>
        ///     Create a user element
        /// </summary>
        /// <param name="attribute">attribute Attribute of metadata</param>
        /// <param name="guidEntity">Entity owner</param>
        /// <returns>User element</returns>
        public Element CreateUserElement(Attribute attribute, System.Guid guidEntity, int displayOrder = 0)
        {

            var element = CreateElement(attribute, guidEntity);
            element.SetFixedDisplayName(attribute.DisplayName);
            // DisplayOrder is applied only in this branch because CreateElement was called without
            // it, so other user elements keep order 0. Boolean view fields get datatype 5 and all
            // others 15.
            if (attribute.AttributeType == EAttributeType.ViewFields)
            {
                element.SetXpathFunction(string.Format("userAuthInfo('{0}')", attribute.Name));
                var dataType = attribute.DataType == EDataType.Boolean ? 5 : 15;
                element.SetDataType(dataType);
                element.DisplayOrder = displayOrder;
            }

            return element;
        }

        /// <summary>
        /// Create Tab basic Ibfpormations.
        /// </summary>
        /// <param name="attribute">attribute</param>
        /// <param name="guidEntity">entity guid</param>
        /// <returns>Element</returns>
        public Element CreateTabBasicInformations(Attribute attribute, System.Guid guidEntity, int displayOrder = 0)
        {
            var element = CreateElement(attribute, guidEntity, "", displayOrder);
            // Only the attribute named exactly "userName" (case-sensitive) gets the no-spaces
            // validation, keyed by the element's own guid.
            if (attribute.Name.Equals("userName"))
            {
                element.SetRegularExpression(element.guid);
            }
            return element;
        }

        /// <summary>
        /// Create Tab Configuration.
        /// </summary>
        /// <returns>IEnumerable<Element>.</returns>
        public IEnumerable<Element> CreateConfigurationElement(IEnumerable<UserAttributes> attributes, System.Guid guidEntity, string optionForm, List<Tuple<int, string>> localizeInts)
        {
            // Roles and Skills end up with type "comboselected", and idBossUser and idDelegate
            // with "getUser", by overwriting the type CreateElement chose.
            var excludeField = new List<string>() { "Roles", "Skills" };
            var specialForms = new List<string>() { "idBossUser", "idDelegate" };
            List< Element> elements = new List<Element>();

            foreach (var item in attributes)
            {
                if (excludeField.Contains(item.Attribute.Name))
                {
                    // Sets RelatedEntity on the caller's attribute object before CreateElement, so
                    // a numeric Roles or Skills attribute becomes a combo on the fact's entity;
                    // the change stays on the attribute after this call.
                    item.Attribute.RelatedEntity = new Entity(item.FactGuid, item.FactName);
                }

                // Language, matched ignoring case, gets the filter State=1, so its combo lists
                // only rows in that state; every other attribute gets no filter.
                var filter = item.Attribute.Name.Equals("Language", StringComparison.OrdinalIgnoreCase) ? "State=1" : "";
                var element = CreateElement(item.Attribute, guidEntity, filter, item.Order);

                SetFixedDisplayName(localizeInts, element, item.Id, item.DisplayName, item.GuidUserProperty);

                if (excludeField.Contains(item.Attribute.Name))
                {
                    element.type = "comboselected";
                }

                if (specialForms.Contains(item.Attribute.Name))
                {
                    element.type = "getUser";
                }

                // Default values are set only when building the add form, and only on an exact
                // "add" match.
                if (optionForm.Equals("add"))
                {
                    SetFixedDefaultValue(item.Attribute.Name, element);
                }
                elements.Add(element);
            }

           return elements;
        }

        public IEnumerable<Element> CreateUserPreferencesElement(IEnumerable<UserAttributes> attributes, System.Guid guidEntity, List<Tuple<int, string>> localizeInts)
        {
            var specialForms = new List<string>() { "idDelegate" };
            List<Element> elements = new List<Element>();

            foreach (var item in attributes)
            {
                // Same Language filter rule as the configuration tab.
                var filter = item.Attribute.Name.Equals("Language", StringComparison.OrdinalIgnoreCase) ? "State=1" : "";
                var element = CreateElement(item.Attribute, guidEntity, filter, item.Order);

                SetFixedDisplayName(localizeInts, element, item.Id, item.DisplayName, item.GuidUserProperty);
                // Every preference element gets a help-text entry keyed by its guid with an empty
                // default.
                element.SetHelpText(element.guid, "");
                if (item.Attribute.Name.Equals("userPicture"))
                {
                    // The picture element is marked as a user preference with display type
                    // "value", and the editable and required flags below are not applied to it.
                    element.properties.IsUserPreference = true;
                    element.properties.DisplayType = "value";
                }
                else
                {
                    if (!item.Editable)
                    {
                        element.SetEditable(new MDBASFixedValue(false));
                    }

                    if (item.Required)
                    {
                        element.SetRequired(new MDBASFixedValue(true));
                    }
                }

                if (specialForms.Contains(item.Attribute.Name))
                {
                    element.type = "getUser";
                }

                elements.Add(element);
            }

            return elements;
        }

        public Element CreatePositionsElement(Attribute attribute, System.Guid guidEntity, string filter)
        {

            var element = CreateElement(attribute, guidEntity, filter);
            element.SetFixedDisplayName(attribute.Name);
            return element;
        }

        /// <summary>
        /// Create a container
        /// </summary>
        /// <param name="type">Type of container</param>
        /// <param name="name">Name of the container</param>
        /// <returns></returns>
        public Element CreateContainer(string type, string name)
        {
            var container = new Container(type);
            if (!string.IsNullOrEmpty(name))
            {
                container.SetFixedDisplayName(name);
            }
            return container;
        }

        /// <summary>
        /// Set RequiredValue
        /// </summary>
        /// <param name="xpath">xpath entity</param>
        /// <param name="element">element</param>
        /// <returns>void</returns>
        public void SetFixedRequiredValue(string xpath, Element element)
        {
            // Exact, case-sensitive names; any other xpath leaves the element's required flag
            // untouched.
            var objectToFixed = new List<string>() { "password", "fullName", "userName", "domain" };
            if (objectToFixed.Contains(xpath))
            {
                element.SetRequired(SetFixedValue(true));
            }
        }

        /// <summary>
        /// Set Default Value.
        /// </summary>
        /// <param name="xpath">xpath entity</param>
        /// <param name="element">element</param>
        /// <returns>void</returns>
        public void SetFixedDefaultValue(string xpath, Element element)
        {
            // On a match the default becomes the fixed value true; other names keep no default.
            var objectToFixed = new List<string>() { "notifByEmail", "enabled", "enabledForAssignation" };
            if (objectToFixed.Contains(xpath))
            {
                element.SetDefaultValue(SetFixedValue(true));
            }
        }

        /// <summary>
        /// Return MDBASFixedValue
        /// </summary>
        /// <param name="objectFixed">Object fixed</param>
        /// <returns>MDBASFixedValue</returns>
        private MDBASFixedValue SetFixedValue(object objectFixed)
        {
            return new MDBASFixedValue(objectFixed);
        }

        /// <summary>
        /// Returns null for every other attribute type, which tells CreateElement to fall through
        /// to the data-type switch.
        /// </summary>
        private Element CreateElementByAttributeType(Attribute attribute, System.Guid guidEntity)
        {
            EAttributeType type = attribute.AttributeType;

            if (type == EAttributeType.Upload)
            {
                return new Element("upload", attribute.Name, guidEntity);
            }

            if (type == EAttributeType.Image)
            {
                return new Element("image", attribute.Name, guidEntity);
            }

            return null;
        }

        /// <summary>
        ///     Set fixed display name if multi language is false.
        /// </summary>
        /// <param name="localizeInts">List that contain Int and StringLocalize</param>
        /// <param name="element">Form Element</param>
        /// <param name="idUserProperty">id to search in list</param>
        /// <param name="defaultText">default Text</param>
        private void SetFixedDisplayName(IEnumerable<Tuple<int, string>> localizeInts, Element element, int idUserProperty, string defaultText, Guid guidUserProperty)
        {
            // Example: with multi-language on, the label is "<guidUserProperty>:DisplayName".
            // Otherwise a tuple (12, "key") matching id 12 sets LocalizableString to "key" and
            // leaves FixedDisplayName unset. No match, or a null list, uses defaultText.
            if (MULTILANGUAGE)
            {
                element.SetFixedDisplayName(string.Format("{0}:DisplayName",guidUserProperty));
            }
            else
            {
                Tuple<int, string> searchLocalize = null;
                if (localizeInts != null)
                {
                    searchLocalize = localizeInts.FirstOrDefault(a => a.Item1 == idUserProperty);
                }
                if (searchLocalize == null)
                {
                    element.SetFixedDisplayName(defaultText);
                }
                else
                {
                    element.SetLocalizableString(searchLocalize.Item2);
                }
            }
        }
    }
}
