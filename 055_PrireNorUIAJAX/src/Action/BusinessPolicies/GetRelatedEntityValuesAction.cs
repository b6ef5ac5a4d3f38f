using Prirenor.Metadata;
using Prirenor.MD.BusinessEntities.Security;
using Prirenor.UtilCommon.JSON;

using System.Collections;

namespace PrireNor.UI.AJAX.Action.BusinessPolicies
{
    /// <summary>
    /// Builds JavaScript that refills a select element with the values of a related entity.
    /// </summary>
    public class GetRelatedEntityValuesAction : AJAXAction
    {
        public GetRelatedEntityValuesAction(PrireNor.UI.WFBase.CSite context) : base(context)
        {
        }
        /// <summary>
        /// Executes an action
        /// <para>Ajax receives htParams with the request variables</para>
        /// </summary>
        /// <param name="htParams">Hashtable with the request variables</param>
        /// <returns>
        /// JSON Object 
        /// </returns>
        public override JSONObject execute(Hashtable htParams)
        {
            // Check permissions
            CheckUserAuthorization(AuthorizationPages.Vocabularies);

            int idRelatedEntity = 0;
            string comboName = "";
            int value = 0;

            if (htParams.ContainsKey("idRelatedEntity"))
            {
                idRelatedEntity = int.Parse(htParams["idRelatedEntity"].ToString());
            }
            if (htParams.ContainsKey("comboName"))
            {
                // comboName is inserted into a single-quoted JavaScript string, so it is escaped
                // once here and used escaped in every line built below.
                comboName = escapeJsString(htParams["comboName"].ToString());
            }
            if (htParams.ContainsKey("value"))
            {
                // An empty value selects 0. A value that is not numeric makes int.Parse throw.
                if (htParams["value"].ToString().Length > 0)
                {
                    value = int.Parse(htParams["value"].ToString());
                }
                else
                {
                    value = 0;
                }
            }

            //Get data
            ArrayList relatedEntityValues = getRelatedEntityValues(idRelatedEntity);

            //Build the javascript code that will be executed in the client to populate
            //Combo list
            string jsCode = "document.getElementById('" + comboName + "').innerHTML = '';\r\n";

            for (int i = 0; i < relatedEntityValues.Count; i++)
            {
                Hashtable currentValueItem = (Hashtable)relatedEntityValues[i];

                // Each item must contain "key" and "displayValue". A missing one throws on
                // ToString, while a missing "tooltip" becomes an empty string.
                string key = currentValueItem["key"].ToString();
                string displayValue = currentValueItem["displayValue"].ToString();
                string tooltip = currentValueItem["tooltip"] != null? currentValueItem["tooltip"].ToString(): string.Empty;
                string optionName = "oOption" + key;

                jsCode += optionName + " = document.createElement('OPTION');\r\n";
                // Line breaks are removed from the display text because they would break the
                // single-quoted JavaScript string.
                jsCode += optionName + ".text='" + escapeJsString(displayValue.Replace("\r", "").Replace("\n", "")) + "';\r\n";
                jsCode += optionName + ".value='" + key + "';\r\n";
                jsCode += optionName + ".title='" + escapeJsString(tooltip) + "';\r\n";
                jsCode += "document.getElementById('" + comboName + "').options.add(" + optionName + ");\r\n";
            }

            // The selected value is written as a bare number literal.
            jsCode += "document.getElementById('" + comboName + "').value = " + value + ";\r\n";

            //Wrap and send to client
            JSONObject returnValueJson = new JSONObject();
            returnValueJson.put("relatedEntityComboCode", jsCode);

            return returnValueJson;
        } //execute

        /// <summary>
        /// Gets the related entity values.
        /// </summary>
        /// <param name="idRelatedEntity">The id related entity.</param>
        /// <returns></returns>
        private ArrayList getRelatedEntityValues(int idRelatedEntity)
        {
            return context.oBLBusinessPolicy.getRelatedEntityValues(idRelatedEntity);
        }

        /// <summary>
        /// Escapes a value to be placed inside a single quoted javascript string.
        /// </summary>
        /// <param name="text">The value.</param>
        /// <returns></returns>
        private static string escapeJsString(string text)
        {
            // Backslashes are doubled first, so the backslashes added for quotes are not doubled
            // again. For example, a'b\c becomes a\'b\\c.
            return text.Replace("\\", "\\\\").Replace("'", "\\'");
        }
    } //Class
}
