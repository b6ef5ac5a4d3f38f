/*
 * Builds the controls and display text for a work-portal query filter on process fields, keyed by
 * the field chosen in AttributesControl. GetControlType sorts each supported field into a combo or
 * a text input and throws for any other field, so every path that calls it fails on an unknown
 * field. Combo fields take their choices from oBLWorkPortal for the current idApplication.
 * GetDisplayValue maps a stored key back to its label, localizing numeric keys through the
 * resource catalog, and CreateControl renders the matching editor.
 */
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public class CWPQueryProcessFilter : CWPQueryFilter
    {
        /// <summary>
        /// Kind of editor a field gets; GetControlType picks it and CreateControl and
        /// GetDisplayValue switch on it.
        /// </summary>
        protected enum FilterControlType
        {
            COMBO,
            TEXT
        }

        /// <summary>
        /// Internal name of the field now selected; the display, control and type lookups all read
        /// it, not a parameter.
        /// </summary>
        protected string sInternal
        {
            get { return this.AttributesControl.SelectedValue; }
        }
        public CWPQueryProcessFilter()
            : base()
        {
        }

        /// <summary>
        /// Only combo fields are translated; text fields, and combo keys missing from the table,
        /// come back unchanged.
        /// </summary>
        protected override string GetDisplayValue(string sValue)
        {
            string sRes = sValue;
            Hashtable oHashValues = null;
            switch (GetControlType(sInternal))
            {
                case FilterControlType.COMBO:
                    oHashValues = GetControlData(sInternal);
                    // Example: sValue "12" under IDCATEGORY with table entry "Sales" goes to
                    // GetLocalizedValue("IDCATEGORY", 12, "Sales"), and "Sales" is the fallback
                    // text.
                    if (oHashValues[sValue] != null)
                    {
                        if (Prirenor.UtilCommon.UtilCommons.CanConvertToType(typeof(System.Int32), sValue))
                        {
                            sRes = GetLocalizedValue(this.sInternal, Convert.ToInt32(sValue), oHashValues[sValue].ToString());
                        }
                        else
                        {
                            sRes = oHashValues[sValue].ToString();
                        }
                    }
                    break;
            }

            return sRes;
        }

        protected HtmlControl GetComboControl(int iControlIndex, string sInternal, string sValue)
        {
            return GetComboGuid(iControlIndex, sInternal, sValue);
        }

        /// <summary>
        /// Builds a select with one option per tuple; Item1 is the option value and marks the
        /// option selected when it equals sValue.
        /// </summary>
        private HtmlSelect GetComboGuid(int iControlIndex, string sInternal, string sValue)
        {
            var oHashValues = GetInternalData(sInternal);
            var cboVariable = new HtmlSelect();

            cboVariable.ID = this.GetControlName(iControlIndex);
            // Task states show their own Item3 text; every other combo field asks the resource
            // catalog for a display name based on the tuple's Item2.
            if (sInternal.Equals("TASKSTATE"))
            {
                for (int i = 0; i < oHashValues.Count; i++)
                {
                    cboVariable.Items.Add(new System.Web.UI.WebControls.ListItem
                    {
                        Text = oHashValues[i].Item3,
                        Value = oHashValues[i].Item1.ToString(),
                        Selected = sValue == oHashValues[i].Item1.ToString()
                    });
                }
            }
            else
            {
                for (int i = 0; i < oHashValues.Count; i++)
                {
                    cboVariable.Items.Add(new System.Web.UI.WebControls.ListItem
                    {
                        Text = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(oHashValues[i].Item2, "DisplayName", sValue),
                        Value = oHashValues[i].Item1.ToString(),
                        Selected = sValue == oHashValues[i].Item1.ToString()
                    });
                }
            }
            return cboVariable;
        }

        /// <summary>
        /// Only applications, categories and workflow classes have catalog names, each under its
        /// own metadata type and key; any other field, TASKSTATE included, gets sDefaultValue back.
        /// </summary>
        protected string GetLocalizedValue(string sInternal, int iSurrogateKey, string sDefaultValue)
        {
            string sRes = sDefaultValue;
            switch (sInternal)
            {

                case "IDAPPLICATION":
                    sRes = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.APPLICATION, "appDisplayName", (long)iSurrogateKey, sDefaultValue);
                    break;
                case "IDCATEGORY":
                    sRes = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.CATEGORY, "catDisplayName", (long)iSurrogateKey, sDefaultValue);
                    break;
                case "IDWFCLASS":
                    sRes = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.WFCLASS, "wfClsDisplayName", (long)iSurrogateKey, sDefaultValue);
                    break;
            }
            return sRes;
        }

        /// <summary>
        /// The default branch is not reached for unknown fields, because GetControlType throws
        /// first.
        /// </summary>
        protected override Control CreateControl(int iControlIndex, string sValue)
        {
            switch (GetControlType(this.sInternal))
            {
                case FilterControlType.COMBO:
                    return GetComboControl(iControlIndex, sInternal, sValue);
                case FilterControlType.TEXT:
                    return CreateInputControl(iControlIndex, sValue);
                default:
                    throw new Exception("Internal field not supported.");
            }
        }

        protected Hashtable GetControlData(string sInternal)
        {
            return oBLWorkPortal.GetWPInternalData(sInternal, this.idApplication);
        }

        protected List<Tuple<int, Guid, string>> GetInternalData(string sInternal)
        {
            return oBLWorkPortal.GetInternalData(sInternal, this.idApplication);
        }

        /// <summary>
        /// Combo fields are single-value; every other field, so CREATORLOGINNAME, counts as
        /// multi-value.
        /// </summary>
        protected override bool IsMultiValue(string sVariable)
        {
            var comboInternals = new string[]
            {
                "IDAPPLICATION",
                "IDCATEGORY",
                "IDWFCLASS",
                "TASKSTATE"
            };
            return !comboInternals.Contains(sVariable);
        }

        protected FilterControlType GetControlType(string sInternal)
        {
            switch (sInternal)
            {
                case "IDAPPLICATION":
                case "IDCATEGORY":
                case "IDWFCLASS":
                case "TASKSTATE":
                    return FilterControlType.COMBO;
                
                case "CREATORLOGINNAME":
                    return FilterControlType.TEXT;
            }

            // Reached for any field not listed above, including null.
            throw new Exception("The internal field selected is not supported");
        }
    }
}
