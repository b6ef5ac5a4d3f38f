/*
 * Renders a field as a group of radio buttons, one per row of the related entity's combo data, or
 * as read-only text, then hands the content to RenderLabelAndControl. Column 0 of the data table
 * supplies each button's value, and the column named by GetComboDataTable supplies the visible
 * text.
 */
using System;
using System.Data;
using System.Text;
using System.Resources;
using PrireNor.PAL.Util;
using PrireNor.Defs;
using PrireNor.Render.Util;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.BusinessEntities.Forms;
using Prirenor.UtilCommon;

namespace PrireNor.Render
{
    public partial class CMagicForm
    {
        
        /// <summary>
        /// Renders a control using radio buttons
        /// </summary>
        /// <param name="sPF">Attributes</param>
        /// <param name="sFilterValueCombo">The fixed condition that will be used for filtering the content of the control</param>
        protected virtual void dRadio(SPropertyForm sPF, string sFilterValueCombo)
        {
            // A null filter attribute also clears the fixed filter, so the choices are not
            // filtered.
            if (IsNull(sPF.sFilterAttrib))
                sPF.sFilterAttrib = sFilterValueCombo = "";

            // Radio buttons take their choices from a related entity; without one, rendering stops
            // with a localized error naming idRender.
            if (IsEmpty(sPF.idEntRelated))
                throw new ApplicationException(string.Format(CResourceManager.RM.GetString("RadioNoRelatedEntity"), sPF.idRender));

            object oAttId = GetAttId(ref sPF);
            StringBuilder strContent = new StringBuilder();
               
            // When DisplayValue is false the content stays empty, but RenderLabelAndControl is
            // still called below.
            if (DisplayValue(sPF))
            {
                if (sPF.isEditable)
                {
                    // flag to control that this is a reversed control in which the text is displayed at the begining
                    // instead of the end of the element
                    bool reversedControls = sPF.RenderEx.Contains("ReversedControls") ? UtilCommons.ReadBoolean(sPF.RenderEx["ReversedControls"].ToString()) : false;

                    // By default the controls are displayed vertical (like DataAction list),
                    // unless the Horizontal parameter is passed
                    var useHorizontalLayout = sPF.RenderEx.Contains("Horizontal") && UtilCommons.ReadBoolean(sPF.RenderEx["Horizontal"].ToString());
                    var GETDisplayValue = string.Empty;
                    var getIdtype = EDataType.Numeric;
                    var getDisplayValueDataType = EDataType.Numeric;
                    // GETDisplayValue receives the name of the display column; the two data-type
                    // outputs are not used further here.
                    var getDataTable = GetComboDataTable(sPF, sFilterValueCombo, oAttId, ref GETDisplayValue, ref getIdtype, ref getDisplayValueDataType);
                    foreach (DataRow dr in getDataTable.Rows)
                    {
                        var sDisabled = string.Empty;
                        if (!useHorizontalLayout)
                        {
                            strContent.Append("<div>");
                        }
                        //begin static content
                        strContent.Append(reversedControls ? System.Web.HttpUtility.HtmlEncode(System.Convert.ToString(dr[GETDisplayValue])) + "&nbsp;" : "");
                        strContent.Append("<input type=radio name=");
                        strContent.Append(sPF.sNamePrefix);
                        strContent.Append(sPF.sName);
                        strContent.Append(" id=\"");
                        strContent.Append(sPF.sNamePrefix);
                        strContent.Append(sPF.sName);
                        strContent.Append("_");
                        // The id is the field name, an underscore and the value, so field Status
                        // with value 3 gives Status_3; both id and value are attribute-encoded.
                        strContent.Append(System.Web.HttpUtility.HtmlAttributeEncode(System.Convert.ToString(dr[0])));
                        strContent.Append("\" Value=\"");
                        strContent.Append(System.Web.HttpUtility.HtmlAttributeEncode(System.Convert.ToString(dr[0])));
                        strContent.Append("\" ");
                        // A button is checked when its value and the current value match as
                        // strings, so a current value of 3 stored as a number or as text checks
                        // the same button.
                        strContent.Append(!IsNull(oAttId) && dr[0].ToString() == oAttId.ToString() ? " CHECKED " : "");
                        strContent.Append(GetJSHelpCtrl(sPF));
                        // Submit-on-change fields submit the form on click; other fields only call
                        // BAInputValueChanged.
                        if (sPF.iSubmitOnChange == 1)
                        {
                            sDisabled += " onClick=\"BASubmitOnChance(" + sPF.idRender + ");\" ";
                        }
                        else
                        {
                            sDisabled += " onClick=\"BAInputValueChanged();\" ";
                        }
                        sDisabled += GetJSPropChangeCtrl(sPF);
                        strContent.Append(sDisabled);
                        strContent.Append(">&nbsp;");
                        strContent.Append(reversedControls ? "" : System.Web.HttpUtility.HtmlEncode(System.Convert.ToString(dr[GETDisplayValue])));
                        strContent.Append("\r");
                        if (!useHorizontalLayout)
                        {
                            strContent.Append("</div>");
                        }
                        //end static content
                    }
                    // The AppendOVScript output, built from the field name, the current value (or
                    // an empty string) and RenderType.Radio, is added only when GetScopeEnabled
                    // returns false.
                    if (!GetScopeEnabled())
                    {
                        strContent.Append(
                            AppendOVScript(sPF.sNamePrefix + sPF.sName,
                            !IsNull(oAttId) ? oAttId.ToString() : "",
                            RenderType.Radio)
                            );
                    }
                }
                else
                {
                    // Read-only fields show the text from GetComboValue for the current value
                    // instead of buttons.
                    strContent.Append(GetComboValue(sPF, oAttId));
                }
            }

            // Render html
            RenderLabelAndControl(sPF, strContent, oAttId);
        }

    }
}
