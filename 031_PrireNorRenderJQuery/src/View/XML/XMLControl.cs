/*
 * Writes one control as an XML element into an XMLRenderContext. Render skips a control whose
 * visible property converts to false. For a RenderControl, it opens an element named after the
 * render type, writes the remaining properties as attributes, and then adds child Data, Value,
 * SearchForm and Forms elements. Nested values such as lists, JSON objects, complex values and
 * dates become Item and Data elements through the recursive RenderControlPropertiesAsItems.
 * Attribute values are instead flattened into comma-joined text by GetXMLValue. Each branch pairs
 * every StartElement with an EndElement, so the writer's nesting stays balanced whatever path the
 * data takes.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.View;

using PrireNor.PAL.XPath;
using Prirenor.DA.Defs;
using System.Xml;
using Prirenor.BusinessEntities.Forms;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model;
using Prirenor.UtilCommon.JSON;
using PrireNor.Render.JQuery.Metadata.Entities;
namespace PrireNor.Render.JQuery.View.XML
{
    /// <summary>
    /// Summary description for XMLControl.
    /// </summary>
    internal class XMLControl : ViewControl
    {
        private static RenderTrace _log = new RenderTrace(typeof(XMLControl));

        //Hide control properties constraint
        private static ArrayList _hiddenProperties = InitializeHidenProperties();

        /// <summary>
        /// Names are stored in upper case because ShowProperty upper-cases the property name before
        /// the lookup, so "Visible", "isMoney" or "dataType" are all kept out of the attributes.
        /// </summary>
        private static ArrayList InitializeHidenProperties()
        {
            return new ArrayList
                       {
                           "BUTTONS",
                           "VISIBLE",
                           "DATATYPE",
                           "TYPE",
                           "ISMONEY"
                       };

        }

        public XMLControl(BasicControl jsonControl)
            : base(jsonControl)
        {

        }

        public override void Render(RenderContext context)
        {
            _log.LogParameters("Render");

            //Validation for component visibility

            if (IsVisible())
            {
                // The context must be an XMLRenderContext; any other RenderContext makes this cast
                // throw.
                XMLRenderContext xmlContext = (XMLRenderContext)context;

                // A visible control that is not a RenderControl writes nothing at all.
                if (_jsonControl is RenderControl)
                {
                    // Getting the output node name for the jsonControl
                    string nodeName = GetNodeName();

                    // This element stays open until the end of the block. Its attributes are
                    // written right after it opens and before any child element, which is why
                    // RenderControlProperties runs first.
                    xmlContext.StartElement(nodeName);

                    RenderControlProperties(xmlContext);
                    // Data is written as children only when its value is an ICollection. Because
                    // RenderControlProperties skips data for a RenderControl, a non-collection
                    // data value does not appear in the output at all.
                    if (_jsonControl.GetControlProperty("data") != null && _jsonControl.GetControlProperty("data").Value is ICollection)
                    {
                        xmlContext.StartElement("Data");
                        RenderControlPropertiesAsItems(xmlContext, _jsonControl.GetPropertyValue("data"), false);
                        xmlContext.EndElement();
                    }

                    // The Value element is written whenever the property exists, so a null or
                    // empty value still produces an empty <Value/> node.
                    if (_jsonControl.GetControlProperty("value") != null)
                    {
                        xmlContext.StartElement("Value");
                        RenderControlValue(xmlContext, _jsonControl.GetControlProperty("value"), false);
                        xmlContext.EndElement();
                    }

                    // The type comparison ignores case, so "Search" and "SEARCH" also add the
                    // search form list.
                    if (_jsonControl.GetControlProperty("type").Value != null && _jsonControl.GetControlProperty("type").Value.ToString().Equals("search", StringComparison.OrdinalIgnoreCase))
                    {
                        RenderControlSearchForms(xmlContext, _jsonControl.SearchForms);
                    }

                    // One Form child per role, with the role as the Role attribute and that form's
                    // IdForm as the Id attribute.
                    if (_jsonControl.FormHash.Count > 0)
                    {
                        xmlContext.StartElement("Forms");
                        foreach (var role in _jsonControl.FormHash.Keys)
                        {
                            var idForm = _jsonControl.FormHash[role].IdForm;
                            xmlContext.StartElement("Form");
                            xmlContext.WriteAttribute("Role", role);
                            xmlContext.WriteAttribute("Id", Convert.ToString(idForm));
                            xmlContext.EndElement();
                        }
                        xmlContext.EndElement();
                    }

                    xmlContext.EndElement();
                }
            }
        }

        /// <summary>
        /// Render value of control
        /// </summary>
        /// <param name="xmlContext"></param>
        /// <param name="property"></param>
        private void RenderControlValue(XMLRenderContext xmlContext, ControlProperty property, bool renderNullValues)
        {
            // Empty lists, JSON objects and ArrayLists match their branch but write nothing;
            // because the chain is else-if, they never reach the scalar branch, and the Value
            // element stays empty.
            if (property.Value is List<ListItemData>)
            {
                if ((property.Value as List<ListItemData>).Count > 0)
                {
                    RenderControlPropertiesAsItems(xmlContext, property.Value, renderNullValues);
                    return;
                }
            }
            else if (property.Value is JSONObject)
            {
                if ((property.Value as JSONObject).length() > 0)
                {
                    RenderControlPropertiesAsItems(xmlContext, property.Value, renderNullValues);
                    return;
                }
            }
            else if (property.Value is ArrayList)
            {
                if ((property.Value as ArrayList).Count > 0)
                {
                    RenderControlPropertiesAsItems(xmlContext, property.Value, renderNullValues);
                    return;
                }
            }
            else if (property.Value is ComplexPropertyValue)
            {
                // A complex value is always expanded, even when it holds no entries.
                RenderControlPropertiesAsItems(xmlContext, property.Value, renderNullValues);
                return;
            }
            else if (property.Value != null)
            {
                object result = null;

                // A plain scalar is formatted for the data type declared on the control rather
                // than by its runtime type.
                var dataTypeValue = ViewUtil.GetControlDataType(this._jsonControl);

                result = FormatUtil.FormatToXML(property.Value, dataTypeValue);

                // The second argument is true only when the control's render type is Html.
                xmlContext.WriteCDATA(Convert.ToString(result), ((RenderControl)_jsonControl).RenderType == RenderType.Html);
            }
        }

        /// <summary>
        /// Only a visible value that converts to false hides the control; a null value shows it.
        /// For example, the string "false" hides it, and a non-boolean string makes
        /// Convert.ToBoolean throw.
        /// </summary>
        protected bool IsVisible()
        {
            _log.LogParameters("IsVisible");
            bool result = true;

            var visibleValue = this._jsonControl.GetPropertyValue("visible");

            //If value is null, we'll show it, in the other case, we need to hide the control.
            if (visibleValue != null && !Convert.ToBoolean(visibleValue))
                result = false;

            // Logs the raw visible value rather than the computed result.
            _log.LogReturnValue("IsVisible", visibleValue);
            return result;
        }

        /// <summary>
        /// Indicates if a specific property must be visible in the output XML
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        protected static bool ShowProperty(ControlProperty property)
        {
            _log.LogParameters("ShowProperty", property);
            bool result = true;
            // The comparison is effectively case-insensitive because only the upper-cased name is
            // looked up.
            if (_hiddenProperties.Contains(property.Name.ToUpper())) result = false;

            _log.LogReturnValue("ShowProperty",result);
            return result;
        }

        /// <summary>
        /// Gets the output node name for the specific jsonControl
        /// </summary>
        /// <returns></returns>
        protected string GetNodeName()
        {
            _log.LogParameters("GetNodeName");
            // "UNDEFINED" remains only when the control is not a RenderControl.
            string nodeName = "UNDEFINED";
            if (_jsonControl is RenderControl)
            {
                switch (((RenderControl)_jsonControl).RenderType)
                {
                    // TextBox and Phone share the Text node, DatePicker and CheckDatePicker share
                    // Date, and TAB becomes Tab. Every other render type uses its enum name, so
                    // Html gives an Html node.
                    case RenderType.TextBox:
                    case RenderType.Phone:
                        nodeName = "Text";
                        break;
                    case RenderType.DatePicker:
                    case RenderType.CheckDatePicker:
                        nodeName = "Date";
                        break;
                    case RenderType.TAB:
                        nodeName = "Tab";
                        break;
                    default:
                        nodeName = ((RenderControl)_jsonControl).RenderType.ToString();
                        break;
                }
            }

            _log.LogReturnValue("GetNodeName", nodeName);
            return nodeName;
        }

        /// <summary>
        /// Gets the attribute name for the specific jsonControl
        /// </summary>
        /// <returns></returns>
        protected static string GetAttributeName(string propertyName)
        {
            _log.LogParameters("GetAttributeName", propertyName);

            string attribute = propertyName;
            // The match is case-sensitive: "xpath" becomes "XPath", while any other name only gets
            // its first letter upper-cased, so "readOnly" becomes "ReadOnly".
            if (propertyName.Equals("xpath"))
            {
                attribute = "XPath";
            }
            else
            {
                attribute = CapitalizeNodeName(propertyName);
            }
            _log.LogReturnValue("GetAttributeName", attribute);
            return attribute;
        }

        /// <summary>
        /// Render control properties as node attributes
        /// </summary>
        /// <param name="context"></param>
        protected void RenderControlProperties(XMLRenderContext context)
        {
            _log.LogParameters("RenderControlProperties");

            if (_jsonControl is RenderControl)
            {
                // RenderId is always the first attribute of a RenderControl's element.
                context.WriteAttribute("RenderId", ((RenderControl)_jsonControl).GuidRender);
            }

            if (_jsonControl.Properties != null)
            {
                foreach (ControlProperty key in _jsonControl.Properties)
                {
                    if (ShowProperty(key) == false) continue;

                    // For a RenderControl, data and value are written as child elements by Render,
                    // so they are skipped here; for other controls they stay attributes.
                    if (String.Compare(key.Name, "data", true) == 0 && _jsonControl is RenderControl)
                        continue;

                    if (String.Compare(key.Name, "value", true) == 0 && _jsonControl is RenderControl)
                        continue;

                    object value = null;
                    value = GetXMLProperty(key);
                    // A property whose value is null or flattens to null gets no attribute.
                    if (value == null) continue;
                    context.WriteAttribute(GetAttributeName(key.Name), value.ToString());
                }
            }
        }

        /// <summary>
        /// Write ArrayList or other property values
        /// </summary>
        /// <param name="xmlContext"></param>
        /// <param name="value"></param>
        protected void RenderControlPropertiesAsItems(XMLRenderContext xmlContext, object value, bool renderNullValues)
        {
            // The collection test comes first, so any ICollection value, including an ArrayList,
            // is handled here. Items that are neither ArrayList nor ListItemData are passed over
            // without output.
            var collection = value as ICollection;
            if (collection != null)
            {
                //Render collection
                foreach (var item in collection)
                {
                    if (item is ArrayList)
                    {
                        // The first element becomes the Id attribute and each later element
                        // becomes a Data child. For example, [5, "Red", "Rojo"] gives <Item
                        // Id="5"> holding two Data elements with Red and Rojo in CDATA.
                        ArrayList list = item as ArrayList;
                        xmlContext.StartElement("Item");

                        int cnt = 0;
                        foreach (object node in list)
                        {
                            if (cnt == 0)
                            {
                                //First element represents the item Id
                                xmlContext.WriteAttribute("Id", node.ToString());
                            }
                            else
                            {
                                xmlContext.StartElement("Data");
                                // A null element still yields an empty Data element, so every
                                // element after the first produces exactly one Data child.
                                if (node != null)
                                {
                                    if (node is PrirenorArrayList)
                                    {
                                        //If item is an array, recursively process it
                                        this.RenderControlPropertiesAsItems(xmlContext, node, renderNullValues);
                                    }
                                    else
                                    {
                                        var resultado = node.ToString();
                                        // Dates are formatted through FormatToXML as DateTime;
                                        // every other scalar uses ToString.
                                        if (node is DateTime)
                                        {
                                            resultado = FormatUtil.FormatToXML(node, EDataType.DateTime);
                                        }
                                        xmlContext.WriteCDATA(resultado);
                                    }
                                }
                                xmlContext.EndElement();
                            }

                            cnt++;
                        }
                        xmlContext.EndElement();
                    }
                    else if (item is ListItemData)
                    {
                        // Unlike the ArrayList form, the Id comes from the item's Id property and
                        // every entry of Values becomes a Data child.
                        ListItemData item2 = item as ListItemData;

                        xmlContext.StartElement("Item");
                        xmlContext.WriteAttribute("Id", item2.Id.ToString());

                        foreach (object node in item2.Values)
                        {
                            xmlContext.StartElement("Data");
                            if (node != null)
                            {
                                if (node is PrirenorArrayList)
                                {
                                    //If item is an array, recursively process it
                                    this.RenderControlPropertiesAsItems(xmlContext, node, renderNullValues);
                                }
                                else
                                {
                                    var value2 = node.ToString();

                                    xmlContext.WriteCDATA(value2);
                                }
                            }
                            xmlContext.EndElement();
                        }
                        xmlContext.EndElement();
                    }
                }
            }
            else if (value is ComplexPropertyValue)
            {
                // Each key becomes a child element with its first letter capitalized, so "items"
                // gives <Items>. A null entry leaves that element empty.
                ComplexPropertyValue complexValue = value as ComplexPropertyValue;

                foreach (var property in complexValue.PropertyValues.Keys)
                {
                    var formattedKey = CapitalizeNodeName(property);
                    xmlContext.StartElement(formattedKey);

                    object currentValue = complexValue.PropertyValues[property];

                    if (currentValue is ArrayList)
                    {
                        RenderControlPropertiesAsItems(xmlContext, currentValue, renderNullValues);
                    }
                    else if (complexValue.PropertyValues[property] != null)
                    {
                        RenderControlPropertiesAsItems(xmlContext, complexValue.PropertyValues[property], renderNullValues);
                    }

                    xmlContext.EndElement();
                }
            }
            else if (value is ArrayList)
            {
                ArrayList items = value as ArrayList;
                if (items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] is ArrayList)
                        {
                            xmlContext.StartElement("Item");
                            RenderControlPropertiesAsItems(xmlContext, items[i], renderNullValues);
                            xmlContext.EndElement();
                        }
                        else
                        {
                            RenderControlPropertiesAsItems(xmlContext, items[i], renderNullValues);
                        }
                    }
                }
                return;
            }
            else if (value is DateTime)
            {
                // XmlConvert with Local mode writes the date in ISO 8601 form with the local UTC
                // offset, as a single Data element.
                string xmlFormat = XmlConvert.ToString(Convert.ToDateTime(value), XmlDateTimeSerializationMode.Local);
                xmlContext.WriteSingleElement("Data", xmlFormat);

                return;
            }
            else if (value is JSONObject)
            {
                JSONObject dictionaryItem = (JSONObject)value;
                // An empty JSON object writes nothing. An object with both id and label becomes an
                // Item with Id set to id and one Data child holding label; any other object is
                // written as its whole text in CDATA inside the Item.
                if (dictionaryItem.length() > 0)
                {
                    xmlContext.StartElement("Item");

                    if (dictionaryItem.has("id") && dictionaryItem.has("label"))
                    {
                        xmlContext.WriteAttribute("Id", dictionaryItem.get("id").ToString());
                        xmlContext.StartElement("Data");

                        var labelResult = dictionaryItem.get("label").ToString();
                        xmlContext.WriteCDATA(labelResult);
                        xmlContext.EndElement();
                    }
                    else
                    {
                        var resultado = value.ToString();
                        xmlContext.WriteCDATA(resultado);
                    }

                    xmlContext.EndElement();
                    return;
                }
            }
            else if (value != null)
            {
                // Any other non-null scalar becomes one Data element holding its text as CDATA.
                var resultado = value.ToString();
                xmlContext.StartElement("Data");
                xmlContext.WriteCDATA(resultado);
                xmlContext.EndElement();
                return;
            }
            else if (value == null && renderNullValues)
            {
                xmlContext.StartElement("Data");
                xmlContext.EndElement();
            }
        }

        private static void RenderControlSearchForms(XMLRenderContext xmlContext, IReadOnlyList<SearchForm> searchForms)
        {
            // Writes one SearchForm element per entry, with the form's guid as IdForm and its
            // DefaultSearchForm value as text.
            foreach (SearchForm searchForm in searchForms)
            {
                xmlContext.StartElement("SearchForm");
                xmlContext.WriteAttribute("IdForm", searchForm.GuidSearchForm);
                xmlContext.WriteAttribute("DefaultSearchForm", searchForm.DefaultSearchForm.ToString());
                xmlContext.EndElement();
            }
        }

        #region Convenient Methods

        /// <summary>
        /// Only the first character is upper-cased, so "data" becomes "Data"; a null or empty name
        /// is returned unchanged.
        /// </summary>
        private static string CapitalizeNodeName(string nodeName)
        {
            if (!string.IsNullOrEmpty(nodeName))
                return nodeName.Substring(0, 1).ToUpper() + nodeName.Substring(1);
            return nodeName;
        }

        /// <summary>
        /// Collections are flattened recursively and joined with commas, so an ArrayList {1, {2,
        /// 3}} gives "1,2,3" and an empty collection gives "". A ListItemData with Id 7 and Values
        /// {a, b} gives "id=7,value=a,b". A string is not an ICollection, so strings and other
        /// scalars are returned as they are.
        /// </summary>
        private object GetXMLValue(object value)
        {
            _log.LogParameters("GetXMLValue", value);

            ListItemData item = value as ListItemData;

            ICollection collection = value as ICollection;
            if (collection != null)
            {
                StringBuilder valueBuilder = new StringBuilder();

                foreach (var temp in collection)
                {
                    if (valueBuilder.Length > 0)
                    {
                        valueBuilder.Append(",");
                    }
                    object xmlValue = GetXMLValue(temp);
                    valueBuilder.Append(xmlValue);
                }
                value = valueBuilder.ToString();
            }
            else if (item != null)
            {
                StringBuilder value2Builder = new StringBuilder();
                value2Builder.AppendFormat("id={0},", item.Id);
                value2Builder.AppendFormat("value={0}", GetXMLValue(item.Values));
                value = value2Builder.ToString();
            }

            _log.LogReturnValue("GetXMLValue", value);

            return value;
        }

        private object GetXMLProperty(ControlProperty controlProperty)
        {
            _log.LogParameters("GetXMLValue", controlProperty);
            object value = controlProperty.Value;
            var str = "";

            // Case for buttonRule property.
            if (controlProperty.Name.Equals("buttonRule"))
            {
                str = string.Format("{0} : {1}", controlProperty.Type.ToString(), controlProperty.Definition);
                value = str;
            }
            else
            {
                //Transform value according its datatype
                value = GetXMLValue(value);
            }

            _log.LogReturnValue("GetXMLValue", value);

            return value;
        }
        #endregion
    }
}
