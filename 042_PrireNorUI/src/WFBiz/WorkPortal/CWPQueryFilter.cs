/*
 * Base for query-filter pages that collect one or more values for a selected attribute and return
 * them to the opener window. The value controls are created dynamically, so their count lives in
 * ViewState as NumberOfControls. LoadData rebuilds oValues on each request, either from
 * query-string parameters or from the posted "ControlIdN" fields, dropping the one named in
 * h_RemoveId. OnPreRender then recreates controls 0 to NumberOfControls-1, filled from oValues,
 * with delete links and hidden fields. ProcessButton turns oValues into a script string when the
 * user returns. Derived classes supply the type-specific controls, display text and multi-value
 * rule.
 */
#region Imports

using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using Prirenor.DA.Defs;

using PrireNor.Render.Util;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.WFES;
using PrireNor.WorkPortal.ValueObject;
using PrireNor.BL.ExceptionManagement;
using PrireNor.UI.WFBase;

#endregion

namespace PrireNor.UI.WFBiz.WorkPortal
{
    public abstract class CWPQueryFilter : CSite
    {
        #region Protected Variables
        /// <summary>
        /// One entry per value control in index order. After a removal, later entries shift down
        /// one place, matching the renumbered controls rendered in OnPreRender.
        /// </summary>
        protected ArrayList oValues = new ArrayList();
        protected CFormatUtil _formatUtil;
        #endregion
        #region Properties
        #region Abstract Methods Contract
        /// <summary>
        /// Abstract members each derived page implements: display text for a stored value, whether
        /// more than one value is allowed, and the control for a given index.
        /// </summary>
        protected abstract string GetDisplayValue(string sValue);
        protected abstract bool IsMultiValue(string sVariable);
        protected abstract Control CreateControl(int iControlIndex, string sValue);
        #endregion
        /// <summary>
        /// Read from the "idApp" query or form value, -1 when absent.
        /// </summary>
        protected int idApplication
        {
            get { return this.A.ReadQFInt("idApp", -1); }
        }
        #region UI Controls
        /// <summary>
        /// These look up controls declared in the page markup by id; FindControl gives null when an
        /// id is absent.
        /// </summary>
        protected DropDownList AttributesControl
        {
            get { return (DropDownList)FindControl("Attributes"); }
        }
        protected LinkButton AddNewValue
        {
            get { return (LinkButton)FindControl("btnAddNewValue"); }
        }
        protected PlaceHolder PlaceHolderControl
        {
            get { return (PlaceHolder)FindControl("PlaceHolderValues"); }
        }
        #endregion
        
        #endregion
        #region Event Args
        protected HtmlControl CreateInputControl(int iControlIndex, string sValue)
        {
            // With type None the input gets the "texto" mask and no length limit.
            return CreateInputControl(iControlIndex, sValue, Prirenor.DA.Defs.EDataType.None);
        }
        protected CFormatUtil formatUtil
        {
            get
            {
                // Created on first use from the page's currency and UI cultures and reused for the
                // rest of the request.
                if (_formatUtil == null)
                {
                    _formatUtil = new CFormatUtil(this.CurrencyCulture, this.CurrentUICulture);
                }
                return _formatUtil;
            }
        }
        /// <summary>
        /// Maps the data type to a client mask preset and maximum length. For example, Int gives
        /// preset "int" with maxlength 10, and Money gives "currency" with no limit. Types not
        /// listed, such as Boolean or dates, get no mask. The width of 15 is set only when a
        /// maximum length applies.
        /// </summary>
        protected HtmlControl CreateInputControl(int iControlIndex, string sValue, EDataType oDataType)
        {
            string sTipo = string.Empty;
            int iMax = -1;
            switch (oDataType)
            {
                case EDataType.Text:
                case Prirenor.DA.Defs.EDataType.None:
                case Prirenor.DA.Defs.EDataType.Xml:
                case Prirenor.DA.Defs.EDataType.RichText:
                case Prirenor.DA.Defs.EDataType.Image:
                case Prirenor.DA.Defs.EDataType.LongText:
                    sTipo = "texto";
                    break;

                case Prirenor.DA.Defs.EDataType.BigInt:
                    sTipo = "bigint";
                    iMax = 15;
                    break;

                case Prirenor.DA.Defs.EDataType.Int:
                    sTipo = "int";
                    iMax = 10;
                    break;

                case Prirenor.DA.Defs.EDataType.SmallInt:
                    sTipo = "smallint";
                    iMax = 5;
                    break;

                case Prirenor.DA.Defs.EDataType.TinyInt:
                    sTipo = "tinyint";
                    iMax = 3;
                    break;

                case Prirenor.DA.Defs.EDataType.Float:
                    sTipo = "decimal";
                    iMax = 13;
                    break;

                case Prirenor.DA.Defs.EDataType.Numeric:
                    sTipo = "numeric";
                    iMax = 13;
                    break;

                case Prirenor.DA.Defs.EDataType.Real:
                    sTipo = "float";
                    iMax = 13;
                    break;

                case Prirenor.DA.Defs.EDataType.Decimal:
                    sTipo = "real";
                    iMax = 13;
                    break;

                case Prirenor.DA.Defs.EDataType.Money:
                    sTipo = "currency";
                    break;
            }

            HtmlInputText textBox = new HtmlInputText();
            textBox.ID = GetControlName(iControlIndex);
            textBox.Value = sValue;
            if (sTipo.Length > 0)
            {
                textBox.Attributes.Add("CLASS", "mask");
                textBox.Attributes.Add("preset", sTipo);
            }
            if (iMax != -1)
            {
                textBox.Attributes.Add("maxlength", iMax.ToString());
                textBox.Attributes.Add("Size", "15");
            }
            return textBox;
        }
        protected string GetControlName(int iIndex)
        {
            // For example, index 3 gives "ControlId3"; creation and the postback read in LoadData
            // both rely on this name.
            return "ControlId" + iIndex;
        }
        /// <summary>
        /// Processes the Return button click
        /// </summary>
        protected void ProcessButton()
        {
            // Runs only on a postback whose hidden h_Button field holds "btnReturn", and writes a
            // script that passes the values to the parent's CloseCurrentWindow.
            string h_Button = this.A.ReadQFString("h_Button", string.Empty);
            if (this.IsPostBack && h_Button == "btnReturn")
            {
                // Create javascript script for returning values
                this.H.W("<script languaje='javascript'>");

                bool bHasValues = false;
                // The result starts with the attribute id, then ':' before the first value and ','
                // before each later one. For example, id "abc" with values 5 and 7 gives
                // "abc:5,Open,7,Closed". Empty values are skipped, and with none left, null is
                // returned.
                string sReturnValues = this.AttributesControl.SelectedValue;
                if (sReturnValues != string.Empty)
                {
                    for (int i = 0; i < this.oValues.Count; i++)
                    {
                        if (this.oValues[i].ToString() != string.Empty)
                        {
                            if (bHasValues)
                                sReturnValues += ",";
                            else
                                sReturnValues += ":";
                            bHasValues = true;
                            string sValue = "";
                            string sDisplayValue = "";
                            if (this.oValues[i] is DateTime)
                            {
                                // Dates travel as yyyy/MM/dd so the receiver gets a fixed format,
                                // while the display part uses the UI culture's short date.
                                sValue = ((DateTime) this.oValues[i]).ToString("yyyy/MM/dd");
                                sDisplayValue = ((DateTime) this.oValues[i]).ToString(this.formatUtil.getCurrentUICulture().DateTimeFormat.ShortDatePattern);
                            }
                            else
                            {
                                sValue = this.oValues[i].ToString();
                                sDisplayValue = this.oValues[i].ToString();
                            }
                            string sDisplay = CFormatUtil.Encode(this.GetDisplayValue(sDisplayValue));
                            sReturnValues = sReturnValues + CFormatUtil.Encode(sValue) + ',' + sDisplay;
                        }
                    }
                }

                // An empty attribute selection also ends up here as null, because no values are
                // gathered.
                if (bHasValues)
                    this.H.W("var oReturnValue = '" + sReturnValues + "';");
                else
                    this.H.W("var oReturnValue = null;");
                this.H.W("parent.CloseCurrentWindow(oReturnValue)");


                this.H.W("</script>");
            }
        }
        #endregion
        #region Markup Painter
        protected int NumberOfControls
        {
            // Kept in ViewState so the number of dynamic controls survives postbacks; 0 when never
            // set.
            get
            {
                if (ViewState["NumberOfControls"] != null)
                    return (int)ViewState["NumberOfControls"];
                else
                    return 0;
            }
            set
            {
                ViewState["NumberOfControls"] = value;
            }
        }
        /// <summary>
        /// Renders all the necesary controls for page buttons
        /// </summary>
        private void RenderButtons()
        {
            // Adds the hidden fields whose posted values LoadData reads as h_RemoveId and
            // ProcessButton reads as h_Button.
            this.PlaceHolderControl.Controls.Add(this.CreateHidden("h_RemoveId"));
            this.PlaceHolderControl.Controls.Add(this.CreateHidden("h_Button"));
        }
        private HtmlInputHidden CreateHidden(string sControlName)
        {
            HtmlInputHidden hdPass = new HtmlInputHidden();
            hdPass.ID = sControlName;
            return hdPass;
        }
        #endregion

        #region Operations
        protected void LoadData()
        {
            // On the first request the values come from the query string: sVariableId preselects
            // the attribute and sValues holds values split on '|'. For example, "5|7" gives two
            // values and NumberOfControls 2, and the attribute list is then locked.
            if (!this.IsPostBack)
            {
                string sSelectedItem = A.ReadQFString("sVariableId", string.Empty);

                if (sSelectedItem != string.Empty)
                {
                    this.AttributesControl.SelectedValue = sSelectedItem;
                    string[] sValues = A.ReadQFString("sValues", string.Empty).Split('|');
                    for (int i = 0; i < sValues.Length; i++)
                    {
                        this.oValues.Add(sValues[i]);
                        this.NumberOfControls++;
                    }
                    this.AttributesControl.Enabled = false;
                }

            }
            else
            {
                //Remove value if there are values to remove
                string sControlRemove = A.ReadQFString("h_RemoveId", string.Empty);

                // On postback each posted control except the removed index is parsed with the
                // current data type. With three controls and h_RemoveId "1", ControlId0 and
                // ControlId2 are kept and the count drops to 2.
                for (int i = 0; i < this.NumberOfControls; i++)
                {
                    if (i.ToString() != sControlRemove)
                    {
                        string sControlvalue = A.ReadQFString(this.GetControlName(i), string.Empty);
                        object value="";
                        try
                        {
                            value=this.formatUtil.FormatValue(sControlvalue,this.GetCurrentDataType());
                            // An unchecked checkbox posts nothing, so a Boolean value that parses
                            // to DBNull is stored as false.
                            if (value == DBNull.Value && this.GetCurrentDataType()== EDataType.Boolean)
                                value = false;
                        }
                        catch
                        {
                            // A value that fails to parse is kept as an empty string, so it
                            // renders empty and is skipped by ProcessButton.
                            value ="";
                        }

                        this.oValues.Add(value);
                    }
                }
                if (sControlRemove != string.Empty)
                {
                    this.NumberOfControls--;
                }

            }
            // Set on every request, after the selection is known, so the add button follows the
            // current attribute.
            this.AddNewValue.Visible = this.IsMultiValue(this.AttributesControl.SelectedValue);
        }
        /// <summary>
        /// Method returns the current selected Data type
        /// </summary>
        /// <returns>Valid data type</returns>
        protected virtual EDataType GetCurrentDataType()
        {
            // Default for pages without typed attributes; CWPQueryBusinessFilter overrides it with
            // the selected entry's type.
            return EDataType.None;

        }

        #endregion

        #region Event Handlers
        protected void btnAddNewValue_Click(object sender, System.EventArgs e)
        {
            // The click handler runs after Load, so LoadData has already read the existing values.
            // The extra control is created empty in OnPreRender because oValues has no entry for
            // it.
            this.NumberOfControls++;
        }
        /// <summary>
        /// Fires before page is redenring the unprocessed information
        /// </summary>
        /// <param name="e">Standard events</param>
        protected override void OnPreRender(System.EventArgs e)
        {
            // At least one value control is shown, except when no attribute is selected; in that
            // case none are rendered.
            if (this.NumberOfControls == 0)
                this.NumberOfControls = 1;

            //If the user does not select a valid variable remove all controls
            if (this.AttributesControl.SelectedValue == string.Empty)
                this.NumberOfControls = 0;

            //Load controls and display label controls
            for (int i = 0; i < this.NumberOfControls; i++)
            {
                string oldValue = string.Empty;
                // Indexes beyond the loaded values, such as a newly added control, start empty.
                if (i < this.oValues.Count)
                    oldValue = this.oValues[i].ToString();

                Control ctl = CreateControl(i, oldValue);

                this.PlaceHolderControl.Controls.Add(ctl);
                Literal text = new Literal();
                text.Text = " ";
                if (this.NumberOfControls > 1)
                {
                    // Delete links appear only when there is more than one control. Each passes
                    // its index to the client function RemoveValueItem, the same index LoadData
                    // compares with h_RemoveId.
                    text.Text += "<a href=\"javascript:RemoveValueItem("+i.ToString()+");\">"+System.Web.HttpUtility.HtmlEncode(PrireNor.UI.WFBase.CResourceManager.RM.GetString("WPContextMenuDelete"))+"</a>";
                }
                text.Text += "<br>";
                this.PlaceHolderControl.Controls.Add(text);
            }
            // The hidden fields are added after the value controls on every request, since dynamic
            // controls are not kept between postbacks.
            this.RenderButtons();

            base.OnPreRender(e);
        }
        #endregion
    }
}
