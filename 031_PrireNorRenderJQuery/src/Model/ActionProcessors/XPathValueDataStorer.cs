/*
 * Stores one xpath/value pair into an IXPathable, and only writes when ValueHasChanged reports a
 * change. When the target's runtime type name is exactly InitialProcessScope, bracketed id lists
 * are read as related entity ids. A list under an xpath containing "[]" adds one relation per id,
 * and a single bracketed id is set as an integer. Every other case sets the raw value.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using System;
    using PrireNor.EntityManager.Entities;
    using PrireNor.PAL;
    using PrireNor.PAL.XPath;
    using PrireNor.Render.JQuery.Model.Data;

    /// <summary>
    /// Setter for XPath Value data
    /// </summary>
    public class XPathValueDataStorer : AbstractDataStorer
    {
        /// <summary>
        /// Set data for an XPath value
        /// </summary>
        /// <param name="xpathable"></param>
        /// <param name="ivalueTO"></param>
        public override void SaveData(IXPathable xpathable, IValueTO ivalueTO)
        {
            // Set xpath value.
            ValueTO valueTO = ivalueTO as ValueTO;

            // Validate data already existing
            if (ValueHasChanged(xpathable, valueTO.Xpath, valueTO.Value))
            {
                //Change value in Master-Detail-Collection process , add value
                //The value of xpath in this case are guilds and get value of guilds in variable "value"
                //"xpath":"Project.Task[]",
                //"value":"[2],[3]"
                
                if (valueTO.Xpath.Contains("[]") && "InitialProcessScope".Equals(xpathable.GetType().Name))
                {
                    string value1 = ((string)valueTO.Value);
                    // Removing "[]" gives the relation xpath, so "Project.Task[]" becomes
                    // "Project.Task".
                    string xpath1 = valueTO.Xpath.Replace("[]", "");
                    string[] values = value1.Split(',');
                    foreach(string value in values)
                    {
                        string value2 = value.Replace("[","").Replace("]","");
                        // Empty entries, such as the one left by a trailing comma, are skipped.
                        // Each other entry must parse as an integer id.
                        if (string.IsNullOrEmpty(value2.Trim()))
                        {
                            continue;
                        }
                        // Each id adds its own relation, so "[2],[3]" adds two related entities.
                        BaseEntity entity= (BaseEntity)( xpathable.addRelation(xpath1, int.Parse(value2)));
                    }                                       
                }
                else if (isSingleArrayValue(valueTO) && "InitialProcessScope".Equals(xpathable.GetType().Name))
                {
                    int id = getSingleValueFromArray(valueTO);
                    // The -1 result from an empty "[]" leaves the xpath unchanged.
                    if (id != -1)
                    {
                        xpathable.setXPath(valueTO.Xpath, id);
                    }
                }
                else
                {
                    // Values that are not bracketed id lists, and every value on other target
                    // types, are set as sent.
                    xpathable.setXPath(valueTO.Xpath, valueTO.Value);
                }
            }
        }

        /// <summary>
        /// Checks if the value is of array type
        /// </summary>
        /// <param name="valueTO"></param>
        /// <returns></returns>
        private bool isSingleArrayValue(ValueTO valueTO)
        {
            // The result is true only for a non-null string that contains both '[' and ']' and no
            // comma, so "[7]" passes and "[2],[3]" does not.
            bool isSingleValue = false;

            if (valueTO.Value != null)
            {
                if (typeof(string).Equals(valueTO.Value.GetType()))
                {
                    if (((string)valueTO.Value).Contains("[") && ((string)valueTO.Value).Contains("]"))
                    {
                        string[] values = ((string)valueTO.Value).Split(',');
                        if (values.Length == 1)
                        {
                            isSingleValue = true;
                        }
                    }
                }
                else
                {
                    isSingleValue = false;
                }
            }
            else
            {
                isSingleValue = false;
            }

            return isSingleValue;

        }

        private int getSingleValueFromArray(ValueTO valueTO)
        {
            // All brackets are removed and the rest is trimmed and parsed, so "[ 7 ]" yields 7.
            string cleanValue = ((string)valueTO.Value).Replace("[", "").Replace("]", "");
            if (!string.IsNullOrEmpty(cleanValue))
            {
                return int.Parse(cleanValue.Trim());
            }
            // An empty result, as from "[]", is returned as -1 and tells SaveData to skip the
            // write.
            return -1;
        }



    }
}
