// Port of PrireNor.DataServices.Rules.Policies.ArgumentSerializer (086) to the Prirenor.BusinessEntities value objects the
// JSON policy mappers use; 086's version works on the PrireNor.BusinessEntities ones.
using System;
using System.Xml;

using System.Threading;

using Prirenor.BusinessEntities.Rules.Policies;

using Prirenor.DA.Defs;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Converts a policy argument to an argument element and back. An argument holds one kind of
    /// content, checked in this order: a definition, a function, an XPath expression, or a literal
    /// value. Definitions and functions are delegated to serializers from the shared factory.
    /// Because a function's arguments come back through this class, nested functions serialize
    /// recursively.
    /// </summary>
    public class ArgumentSerializer : IArgumentSerializer
    {
        private ISerializerFactory _factory;

        public ArgumentSerializer(ISerializerFactory factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Both child serializers are fetched before the branch, although at most one of them is
        /// used for a given argument.
        /// </summary>
        public string GetXmlCode(BusinessEntities.Rules.Policies.ArgumentVO argument)
        {
            IDefinitionSerializer definitionSerializer = _factory.GetDefinitionSerializer();
            IFunctionSerializer functionSerializer = _factory.GetFunctionSerializer();

            // The data type is written as the enum's integer. The display name is HTML-encoded so
            // that quotes or angle brackets in it cannot end the attribute early.
            string xmlCadena = "<argument dataType=\"" + ((int)argument.DataType) + "\" " +
                                "displayName=\"" + System.Web.HttpUtility.HtmlEncode(argument.DisplayName) + "\" >";

            // A definition wins over a function. If both are set, only the definition is written
            // and the function is dropped.
            if (argument.Definition != null)
            {
                xmlCadena += definitionSerializer.GetXmlCode(argument.Definition);
            }
            else if (argument.Function != null)
            {
                xmlCadena += functionSerializer.GetXmlCode(argument.Function);
            }
            else
            {
                //if xpath is present write an <xPathElement>
                if (argument.XPathExpression.Length > 0)
                {
                    // A non-empty XPath expression is written instead of the literal value, so any
                    // Value set on the argument is not stored in this case.
                    xmlCadena += "<xPathElement " +
                        "value=\"" + System.Web.HttpUtility.HtmlEncode(argument.XPathExpression) + "\" " +
                        "dataType=\"" + ((int)argument.DataType) + "\" " +
                        "idRelatedEntity=\"" + argument.IdRelatedEntity + "\" " +
                        "visibleValue=\"" + argument.VisibleValue + "\" " +
                        "></xPathElement>";
                }
                else
                {
                    //Process string
                    string value = argument.Value;

                    // DateTime and SmallDateTime values are passed to
                    // BusinessRulesUtil.convertDateTimeValue together with the current UI
                    // culture's short date pattern. This happens before escaping, so the written
                    // text depends on the culture of the calling thread.
                    if (argument.DataType == Prirenor.DA.Defs.EDataType.DateTime || argument.DataType == Prirenor.DA.Defs.EDataType.SmallDateTime)
                        value = BusinessRulesUtil.convertDateTimeValue(argument.Value, Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);


                    //Replaces write string character with double character
                    value = argument.serializeValue(value);

                    // The value is written after two steps: serializeValue escapes it by the
                    // convention on IArgumentSerializer, and the result is then HTML-encoded.
                    // loadArgument reads it back with unquoteString and HtmlDecode.
                    xmlCadena += "<element " +
                        "value=\"" + System.Web.HttpUtility.HtmlEncode(value) + "\" " +
                        "dataType=\"" + ((int)argument.DataType) + "\" " +
                        "idRelatedEntity=\"" + argument.IdRelatedEntity + "\" " +
                        "visibleValue=\"" + System.Web.HttpUtility.HtmlEncode(argument.VisibleValue) + "\" " +
                        "></element>";
                }
            }
            xmlCadena += "</argument>";

            return xmlCadena;
        }

        /// <summary>
        /// Looks only at the first child of the argument node, and that child's name picks the
        /// case. Any name other than definition, function or xPathElement is read as a literal
        /// element.
        /// </summary>
        public ArgumentVO loadArgument(XmlNode argumentNode)
        {
            IDefinitionSerializer definitionSerializer = _factory.GetDefinitionSerializer();
            IFunctionSerializer functionSerializer = _factory.GetFunctionSerializer();

            ArgumentVO argument = new ArgumentVO();

            XmlNode element = argumentNode.ChildNodes[0];

            if (element.Name.Equals("definition"))
            {
                argument.Definition = definitionSerializer.loadDefinition(element);
            }
            else if (element.Name.Equals("function"))
            {
                argument.Function = functionSerializer.loadFunction(element);
            }
            else if (element.Name.Equals("xPathElement"))
            {
                argument.XPathExpression = System.Web.HttpUtility.HtmlDecode(BusinessRulesUtil.unquoteString(element.Attributes["value"].Value));
                argument.DataType = (Prirenor.DA.Defs.EDataType) Convert.ToInt32(element.Attributes["dataType"].Value);
                // A missing idRelatedEntity attribute becomes -1. GetXmlCode always writes this
                // attribute, so that value comes only from XML written elsewhere.
                argument.IdRelatedEntity = element.Attributes["idRelatedEntity"] != null ? Convert.ToInt32(element.Attributes["idRelatedEntity"].Value) : -1;

                //Only fill attribute for VisibleValue if it's defined
                string attVisibleValue = element.Attributes["visibleValue"] != null ? element.Attributes["visibleValue"].Value : argument.Value;
                argument.VisibleValue = attVisibleValue;
                              
            }
            else
            {
                // The dataType and value attributes are required here, and Convert.ToInt32 throws
                // if dataType is not numeric.
                argument.DataType = (Prirenor.DA.Defs.EDataType) Convert.ToInt32(element.Attributes["dataType"].Value);
                argument.Value = System.Web.HttpUtility.HtmlDecode(BusinessRulesUtil.unquoteString(element.Attributes["value"].Value));
                argument.IdRelatedEntity = element.Attributes["idRelatedEntity"] != null ? Convert.ToInt32(element.Attributes["idRelatedEntity"].Value) : -1;

                //Only fill attribute for VisibleValue if it's defined
                string visibleValue = String.Empty;
                // For DateTime, the visible value is rebuilt from the value using the current
                // culture's short date pattern, not read from visibleValue. For other types, a
                // missing visibleValue falls back to the value; for example, value "10" with no
                // visibleValue gives a visible value of "10".
                if (argument.DataType != Prirenor.DA.Defs.EDataType.DateTime)
                    visibleValue = element.Attributes["visibleValue"] != null ? System.Web.HttpUtility.HtmlDecode(element.Attributes["visibleValue"].Value) : argument.Value;
                else
                    visibleValue = BusinessRulesUtil.convertDateTimeValue(argument.Value, Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern);

                argument.VisibleValue = visibleValue;
            }

            return argument;
        }
    }
}
