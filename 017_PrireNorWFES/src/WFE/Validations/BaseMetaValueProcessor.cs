/*
 * Converts a metadata value string into a typed object according to its declared property type:
 * double, date, boolean, int or plain string. XPATH values are treated as a rule reference, looked
 * up by GUID or by name, and evaluated against the work item and the XPath context. Conversion
 * errors are not caught and reach the caller, except between the date formats that are tried in
 * turn.
 */
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.Rules;
using System;
using System.Data;
using System.Globalization;

namespace PrireNor.WFES.WFE.Validations
{
    /// <summary>
    /// Processes validations to convert them into metadata values
    /// </summary>
    public class BaseMetaValueProcessor
    {
        /// <summary>
        /// Processes the meta value
        /// </summary>
        /// <param name='metadataValue'>
        /// Metadata value.
        /// </param>
        /// <param name='type'>
        /// Type.
        /// </param>
        /// <param name='xpathContext'>
        /// Xpath context.
        /// </param>
        public object ProcessMetaValue(CCredential credential, CWorkItem wi, string metadataValue, MetadataPropertyType type, string xpathContext)
        {
            object result = null;
            // Null or empty input returns null before the type is inspected, so even an
            // unsupported type does not throw.
            if (metadataValue != null && metadataValue.Length > 0)
            {
                switch (type)
                {
                    case MetadataPropertyType.DOUBLE:
                        result = Convert.ToDouble(metadataValue);
                        break;
                    case MetadataPropertyType.DATE:
                        // Formats are tried in order: JSON date-time, JSON date, then XML short
                        // date. The outer catch takes any exception, the inner one only
                        // FormatException, and a failure of the last format propagates.
                        try
                        {
                            result = DateTime.ParseExact(metadataValue, DateTimeDefinitions.jsonDateTimeFormat, DateTimeFormatInfo.InvariantInfo);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                result = DateTime.ParseExact(metadataValue, DateTimeDefinitions.jsonDateFormat, DateTimeFormatInfo.InvariantInfo);
                            }
                            catch (FormatException)
                            {
                                result = DateTime.ParseExact(metadataValue, DateTimeDefinitions.xmlShortDateFormat, DateTimeFormatInfo.InvariantInfo);
                            }
                        }
                        break;
                    case MetadataPropertyType.BOOLEAN:
                        // "0" and "1" are mapped directly. Anything else goes to
                        // Convert.ToBoolean, which accepts "true" or "false" in any case and
                        // throws FormatException otherwise.
                        if (metadataValue == "0")
                        {
                            result = false;
                        }
                        else if (metadataValue == "1")
                        {
                            result = true;
                        }
                        else
                        {
                            result = Convert.ToBoolean(metadataValue);
                        }
                        break;
                    case MetadataPropertyType.INT:
                        // Throws FormatException for non-integers and OverflowException outside
                        // the Int32 range, such as "3000000000".
                        result = Convert.ToInt32(metadataValue);
                        break;
                    case MetadataPropertyType.XPATH:
                        result = ProcessRule(credential, wi, metadataValue, xpathContext);
                        break;
                    case MetadataPropertyType.STRING:
                        result = metadataValue;
                        break;
                    case MetadataPropertyType.mptRichText:
                        result = metadataValue;
                        break;
                    case MetadataPropertyType.MPTState:
                        result = metadataValue;
                        break;
                    default:
                        throw new ApplicationException("Invalid property type: " + type);
                }
            }
            return result;
        }

        #region Rules

        /// <summary>
        /// Processes a rule
        /// </summary>
        /// <param name='credential'>
        /// Credential.
        /// </param>
        /// <param name='workItem'>
        /// Work item.
        /// </param>
        /// <param name='rule'>
        /// Rule.
        /// </param>
        /// <param name='contextXPath'>
        /// Context xpath.
        /// </param>
        private object ProcessRule(CCredential credential, CWorkItem workItem, string rule, string contextXPath)
        {
            IRule cRule = null;
            try
            {
                // Search rule by id first
                cRule = CRuleManager.getRule(new Guid(rule));
            }
            catch (Exception)
            {
                // Then search rule by name
                cRule = CRuleManager.getRule(rule);
            }
            // A missing rule leads to Guid.Empty being passed to the rule engine rather than an
            // exception being raised here.
            return CRuleEngine.processRule(cRule?.RuleGuid ?? Guid.Empty, contextXPath, credential, true, workItem.APIWorkItem, 0);
        }
        #endregion
    }
}
