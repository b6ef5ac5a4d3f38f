/*
 * Drives a page where the user picks Areas, Roles, Skills, Locations and Positions as filters and
 * then sees a per-user grid of assigned case counts. Each filter keeps its chosen ids as a comma
 * list in a hidden field named h_ plus the property name. Add buttons append to that list and
 * rebind the matching grid, while grid deletes remove an id and redirect with every list in the
 * query string. The first request binds the pickers and replays those lists through the add path,
 * and DrawGrid turns the lists into integer filters, queries the business component and renders
 * the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web;
using System.Web.UI.WebControls;
using PrireNor.Defs;
using PrireNor.Defs.BL;
using PrireNor.UI.Controls;
using PrireNor.Render.Util;
using System.Web.UI.HtmlControls;
using Prirenor;
using PrireNor.UI.WFBase;
using System.Text;
using CGrid = PrireNor.UI.WFBase.CGrid;
using CResourceManager = PrireNor.UI.WFBase.CResourceManager;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for CCasesMonitor.
    /// </summary>
    public class CCasesMonitor : CSite
    {
        #region BL components

        /// <summary>
        /// Backing field for the lazy getter below; OnUnload disposes it and resets it to null, so
        /// a later access would build a fresh instance.
        /// </summary>
        protected IBLCasesMonitorQuery m_oBLCasesMonitorQuery;
        public virtual IBLCasesMonitorQuery oBLCasesMonitorQuery
        {
            // Creates a CBLCasesMonitor on first access and reuses it afterwards; being virtual, a
            // derived page can return another implementation.
            get
            {
                if (m_oBLCasesMonitorQuery == null)
                {
                    m_oBLCasesMonitorQuery = new PrireNor.BL.CBLCasesMonitor();
                }

                return m_oBLCasesMonitorQuery;
            }
        }

        #endregion

        #region designer components

        /// <summary>
        /// Each control property below calls FindControl on every access rather than caching, so it
        /// yields null when no control has that ID or it is of another type.
        /// </summary>
        protected CTreeDropDown m_tddPosition
        {
            get
            {
                return this.FindControl("tddPosition") as CTreeDropDown;
            }
        }
        protected CTreeDropDown m_tddLocation
        {
            get
            {
                return this.FindControl("tddLocation") as CTreeDropDown;
            }
        }

        protected Button m_btnArea
        {
            get
            {
                return this.FindControl("btnArea") as Button;
            }
        }

        protected Button m_btnSkill
        {
            get
            {
                return this.FindControl("btnSkill") as Button;
            }
        }

        protected DataGrid m_dgArea
        {
            get
            {
                return this.FindControl("dgArea") as DataGrid;
            }
        }

        protected DataGrid m_dgSkill
        {
            get
            {
                return this.FindControl("dgSkill") as DataGrid;
            }
        }

        protected Button m_btnRole
        {
            get
            {
                return this.FindControl("btnRole") as Button;
            }
        }

        protected Button m_btnPosition
        {
            get
            {
                return this.FindControl("btnPosition") as Button;
            }
        }


        protected DataGrid m_dgRole
        {
            get
            {
                return this.FindControl("dgRole") as DataGrid;
            }
        }

        protected DataGrid m_dgPosition
        {
            get
            {
                return this.FindControl("dgPosition") as DataGrid;
            }
        }

        protected Button m_btnLocation
        {
            get
            {
                return this.FindControl("btnLocation") as Button;
            }
        }

        protected DataGrid m_dgLocation
        {
            get
            {
                return this.FindControl("dgLocation") as DataGrid;
            }
        }

        #endregion

        #region Div cases Monitor

        #region Query methods

        /// <summary>
        /// Pass-through to the business component; a list is empty when nothing of that kind is
        /// selected, and idBossUser is -1 unless chkOnlyUserInformation is ticked (see DrawGrid).
        /// </summary>
        protected DataTable GetCasesMonitorData(ArrayList aArea, ArrayList aLocation, ArrayList aRole, ArrayList aSkill, ArrayList aPosition, int idBossUser)
        {
            return this.oBLCasesMonitorQuery.GetCasesMonitorData(aArea, aLocation, aRole, aSkill, aPosition, idBossUser);
        }


        #endregion

        /// <summary>
        /// Define the modifications for the qsData
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hQs"></param>
        protected void GDI_EGridRenderQuery(object sender, Hashtable hQs)
        {
            //propertpy Area
            hQs.Add("h_Area", this.GetHiddenControl(this.GetPropertyInfo("Area")).Value);
            //propertpy Role
            hQs.Add("h_Role", this.GetHiddenControl(this.GetPropertyInfo("Role")).Value);
            //propertpy Skill
            hQs.Add("h_Skill", this.GetHiddenControl(this.GetPropertyInfo("Skill")).Value);
            //propertpy Location
            hQs.Add("h_Location", this.GetHiddenControl(this.GetPropertyInfo("Location")).Value);
            //propertpy Position
            hQs.Add("h_Position", this.GetHiddenControl(this.GetPropertyInfo("Position")).Value);
            //chkUserInformation
            HtmlInputCheckBox chkOnlyUser = (HtmlInputCheckBox)this.FindControl("chkOnlyUserInformation");
            // A missing checkbox is reported as "on", and only a present, unticked one yields
            // "off", which LoadQSData reads back after a redirect; Hashtable.Add throws on an
            // existing key, so hQs must not already hold these keys.
            string sChecked = "on";
            if (chkOnlyUser != null)
                if (!chkOnlyUser.Checked) sChecked = "off";
            hQs.Add("chkOnlyUserInformation", sChecked);
        }

        /// <summary>
        /// The pagination handler is attached only when GDI reports none, so repeated calls on the
        /// same GDI do not attach GDI_EGridRenderQuery twice.
        /// </summary>
        protected void DrawCasesMonitorGrid(DataTable dtData)
        {
            //The event should only be attached once.
            if (!this.GDI.HasModifyPaginationQueryEvent)
                //Attach the event for the grid with the link in the image and query the count row
                this.GDI.EModifyPaginationQuery += new CGrid.ModifyPaginationQuery(GDI_EGridRenderQuery);

            // Two empty int columns give the bar graphic and the detail link a DataColumn to bind
            // to; passing the same table again makes Columns.Add throw DuplicateNameException.
            dtData.Columns.Add("PercentageColumn", typeof(int));
            dtData.Columns.Add("DetailColumn", typeof(int));


            CGridColumn oGridColumn = null;

            //Add the column for the full name.
            oGridColumn = new CGridColumn(0, "fullName", CResourceManager.RM.GetString("UserFullName"), dtData.Columns["fullName"]);
            this.GDI.m_GridColumns.Add(oGridColumn);

            //Add the column for the cases assigned.
            oGridColumn = new CGridColumn(0, "UserAssignCount", CResourceManager.RM.GetString("AssignedCases"), dtData.Columns["UserAssignCount"]);
            this.GDI.m_GridColumns.Add(oGridColumn);

            //Add the column for render the percentage column. (for all the workflow class)
            //Get the maximun
            object objTotal = dtData.Compute("MAX(UserAssignCount)", string.Empty);

            // MAX over an empty table gives DBNull, which becomes 0; counts 3, 8 and 5 give 8,
            // passed with the UserAssignCount column name as the bar column's reference.
            oGridColumn = new CGridColumn(0, "PercentageColumn", string.Empty, dtData.Columns["PercentageColumn"],
                new CPercentageColumnArgs(CSite.IsNull(objTotal) ? 0 : Convert.ToInt32(objTotal), "UserAssignCount"));
            // Ordering is off for both computed columns, since their own cells hold no values to
            // sort by.
            oGridColumn.AllowOrdering = false;
            oGridColumn.GridColumnType = EGridColumnType.BARGRAPHICS;
            this.GDI.m_GridColumns.Add(oGridColumn);

            //Add the column for the detail cases monitor
            ArrayList aProperties = new ArrayList();
            // idUser is the only listed property, matching the single {0} placeholder in the link
            // template.
            aProperties.Add("idUser");

            // Ticks is concatenated once per call, so all row links in one rendering share an
            // idTime value while separate renderings differ.
            oGridColumn = new CGridColumn(0, "DetailColumn", CResourceManager.RM.GetString("HeaderCasesMonitorDetail"), dtData.Columns["DetailColumn"],
                new CStringDataColumnArgs("javascript:openWindowModal('CasesMonitorDetail.aspx?idUser={0}&idTime=" + System.DateTime.Now.Ticks + "',600,600,1,0,0);GoToSearch();", aProperties));
            oGridColumn.AllowOrdering = false;
            oGridColumn.GridColumnType = EGridColumnType.HTMLLINKBUTTON;
            this.GDI.m_GridColumns.Add(oGridColumn);

            this.GDI.Draw(dtData);
        }
        #endregion

        #region private methods

        /// <summary>
        /// Runs on every request from Page_Load, postbacks included; it assumes column 0 of each of
        /// the five grids is a ButtonColumn, or the cast throws.
        /// </summary>
        public void SetCultureData()
        {
            ButtonColumn oDeleteColumn = null;

            //Buttons of case monitor
            m_btnLocation.Text = m_btnArea.Text = m_btnPosition.Text = m_btnRole.Text = m_btnSkill.Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("CasesMonitorAddButton"));

            oDeleteColumn = (ButtonColumn)m_dgSkill.Columns[0];
            oDeleteColumn.Text = ((ButtonColumn)m_dgPosition.Columns[0]).Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("CasesMonitorDeleteButton"));

            oDeleteColumn = (ButtonColumn)m_dgLocation.Columns[0];
            oDeleteColumn.Text = ((ButtonColumn)m_dgRole.Columns[0]).Text = ((ButtonColumn)m_dgArea.Columns[0]).Text = HttpUtility.HtmlEncode(CResourceManager.RM.GetString("CasesMonitorDeleteButton"));
        }

        /// <summary>
        /// Localizes a table given a propertyInfo.
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="oPropertyInfo"></param>
        /// <returns></returns>
        private DataTable LocalizeDataTable(DataTable dtData, CCasesMonitorPropertyInfo oPropertyInfo)
        {
            //Attributes to be localized are all the possible columns from propertyInfo.
            ArrayList alLocAttributes = new ArrayList();
            // Only the display column is localized, with the surrogate key naming rows; the entity
            // id is parsed into eMetadataType by name, case-insensitively, so an EEntityId name
            // with no eMetadataType counterpart makes Enum.Parse throw.
            alLocAttributes.Add(oPropertyInfo.m_sDisplayAttribName);

            dtData = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service
                .LocalizeDataTable(
                                 dtData,
                                 (eMetadataType)Enum.Parse(typeof(eMetadataType), oPropertyInfo.m_oEntityId.ToString(), true),
                                 alLocAttributes,
                                 oPropertyInfo.m_sSurrogateKeyName,
                                 true);
            return dtData;
        }

        /// <summary>
        /// Disposes the component made by the lazy getter and clears the field before the base
        /// unload runs.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {

            if (this.m_oBLCasesMonitorQuery != null)
            {
                ((IDisposable)this.m_oBLCasesMonitorQuery).Dispose();
                this.m_oBLCasesMonitorQuery = null;
            }
            base.OnUnload(e);
        }

        #endregion
        // Page specific methods

        #region page specific methods

        protected void BindData()
        {
            // Called from Page_Load on the first request only, before LoadQSData replays the
            // query-string selections.
            this.BindComboData();
            this.BindTreeDropDownData();
        }

        protected void BindComboData()
        {
            this.BindComboData(this.GetPropertyInfo("Area"));
            this.BindComboData(this.GetPropertyInfo("Role"));
            this.BindComboData(this.GetPropertyInfo("Skill"));
        }

        protected void BindTreeDropDownData()
        {
            this.BindTreeDropDownData(this.GetPropertyInfo("Location"));
            this.BindTreeDropDownData(this.GetPropertyInfo("Position"));
        }

        /// <summary>
        /// Tree drop-downs get organization-aware, localized data whose parent links come from the
        /// idParent column for the property.
        /// </summary>
        protected void BindTreeDropDownData(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            CTreeDropDown oTreeDropDown = this.GetTreeDropDownControl(oPropertyInfo);
            DataTable dtData = this.LocalizeDataTable(this.GetPropertyDataTableForTreeDropDown(oPropertyInfo), oPropertyInfo);

            oTreeDropDown.DataSource = dtData;
            oTreeDropDown.ValueField = oPropertyInfo.m_sSurrogateKeyName;
            oTreeDropDown.TextField = oPropertyInfo.m_sDisplayAttribName;
            oTreeDropDown.ParentField = oPropertyInfo.ParentProperty;
            oTreeDropDown.ParentNullValue = "NULL";
            oTreeDropDown.DataBind();
        }

        /// <summary>
        /// Combos list every row of the entity, localized, with the surrogate key as value and the
        /// display attribute as text.
        /// </summary>
        protected void BindComboData(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            DataTable dtData = this.LocalizeDataTable(this.GetPropertyDataTable(oPropertyInfo), oPropertyInfo);
            DropDownList ddlCombo = this.GetComboControl(oPropertyInfo);

            ddlCombo.DataSource = dtData;
            ddlCombo.DataValueField = oPropertyInfo.m_sSurrogateKeyName;
            ddlCombo.DataTextField = oPropertyInfo.m_sDisplayAttribName;
            ddlCombo.DataBind();
        }

        /// <summary>
        /// Matching ignores case, and the stored name comes from the case label, so
        /// GetPropertyInfo("area") still yields control names like h_Area; a new instance is built
        /// per call, only Location and Position are marked organization related, and any other name
        /// returns null.
        /// </summary>
        protected CCasesMonitorPropertyInfo GetPropertyInfo(string sPropertyName)
        {
            CCasesMonitorPropertyInfo oPropertyInfo = null;

            switch (sPropertyName.ToUpper())
            {
                case "AREA":
                    oPropertyInfo = new CCasesMonitorPropertyInfo("Area", EEntityId.AREA, "idArea", "areaDisplayName");
                    break;

                case "ROLE":
                    oPropertyInfo = new CCasesMonitorPropertyInfo("Role", EEntityId.ROLE, "idRole", "roleDisplayName");
                    break;

                case "SKILL":
                    oPropertyInfo = new CCasesMonitorPropertyInfo("Skill", EEntityId.SKILL, "idSkill", "skillDisplayName");
                    break;

                case "LOCATION":
                    oPropertyInfo = new CCasesMonitorPropertyInfo("Location", EEntityId.LOCATION, "idLocation", "locDisplayName", true);
                    break;
                case "POSITION":
                    oPropertyInfo = new CCasesMonitorPropertyInfo("Position", EEntityId.ORGPOSITION, "idPosition", "posDisplayName", true);
                    break;
            }

            return oPropertyInfo;
        }

        /// <summary>
        /// Unlike the tree variant, this requests neither the parent column nor idOrg.
        /// </summary>
        protected DataTable GetPropertyDataTable(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            return this.oBLEntity.GetDataTable((int)oPropertyInfo.m_oEntityId, oPropertyInfo.m_sDisplayAttribName, oPropertyInfo.m_sDisplayAttribName);
        }

        /// <summary>
        /// Takes a property name, which goes through GetPropertyInfo, so only its five names
        /// resolve to metadata.
        /// </summary>
        public DataTable GetPropertyDataTable(string propertyName)
        {
            return GetPropertyDataTable(GetPropertyInfo(propertyName));
        }

        protected DataTable GetPropertyDataTableForTreeDropDown(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            DataTable dtData;

            // Organization-related entities also fetch idOrg so that each root row can be labelled
            // with its organization's name.
            if (oPropertyInfo.m_bOrganizationRelated)
            {
                string sColumns = string.Format("{0},{1},{2}",
                                    oPropertyInfo.m_sDisplayAttribName, oPropertyInfo.ParentProperty, "idOrg");

                dtData = this.oBLEntity.GetDataTable((int)oPropertyInfo.m_oEntityId, sColumns, oPropertyInfo.ParentProperty);


                foreach (DataRow dr in dtData.Rows)
                {
                    // Looked up for each row before the parent test; Convert.ToInt32 throws if
                    // idOrg is DBNull.
                    PrireNor.Organization.COrganization oOrg = this.oOrganizationManager.getOrganization(Convert.ToInt32(dr["idOrg"]));

                    if (IsNull(dr[oPropertyInfo.ParentProperty]))
                    {
                        // Root rows get the organization appended after two non-breaking spaces:
                        // "North" in organization "Sales" becomes "North&nbsp;&nbsp;(Sales)";
                        // child rows keep their text.
                        dr[oPropertyInfo.m_sDisplayAttribName] = string.Format("{1}&nbsp;&nbsp;({0})", oOrg.Name, dr[oPropertyInfo.m_sDisplayAttribName].ToString());
                    }
                }
            }
            else
            {
                dtData = this.oBLEntity.GetDataTable((int)oPropertyInfo.m_oEntityId, oPropertyInfo.m_sDisplayAttribName, oPropertyInfo.ParentProperty);
            }


            return dtData;
        }

        /// <summary>
        /// Shows only the selected rows in the property's grid, sorted by display name;
        /// sControlValue is the hidden comma list, so "5,7" for Area gives the filter idArea IN
        /// (5,7).
        /// </summary>
        protected void BindDataGrid(CCasesMonitorPropertyInfo oPropertyInfo, string sControlValue)
        {
            DataTable dtEntity = this.LocalizeDataTable(this.GetPropertyDataTable(oPropertyInfo), oPropertyInfo);

            // With nothing selected the filter asks for key -1, so only a row keyed -1 could
            // appear.
            string sFilter = oPropertyInfo.m_sSurrogateKeyName + "=-1";
            if (sControlValue != string.Empty)
            {
                // The list enters the RowFilter unparsed, so a value that is not a valid id list
                // makes the DataView constructor throw.
                sFilter = oPropertyInfo.m_sSurrogateKeyName + string.Format(" IN ({0})", sControlValue);
            }

            DataView dtDataView = new DataView(dtEntity, sFilter, oPropertyInfo.m_sDisplayAttribName, DataViewRowState.CurrentRows);
            DataGrid dgDataGrid = this.GetDataGridControl(oPropertyInfo);

            dgDataGrid.DataSource = dtDataView;

            dgDataGrid.DataBind();

        }

        protected void BindDataGrid(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            // Rebinds from the current hidden list, so it must run after that list has changed.
            HtmlInputHidden htiHidden = this.GetHiddenControl(oPropertyInfo);
            this.BindDataGrid(oPropertyInfo, htiHidden.Value);
        }

        /// <summary>
        /// These four lookups find controls by names built from the property name (tddArea,
        /// ddlArea, h_Area, dgArea) and cast directly: a missing control gives null, a control of
        /// another type throws InvalidCastException.
        /// </summary>
        protected CTreeDropDown GetTreeDropDownControl(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            return (CTreeDropDown)this.FindControl(oPropertyInfo.TreeDropControlName);
        }

        protected DropDownList GetComboControl(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            return (DropDownList)this.FindControl(oPropertyInfo.ComboControlName);
        }

        protected HtmlInputHidden GetHiddenControl(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            return (HtmlInputHidden)this.FindControl(oPropertyInfo.HiddenControlName);
        }

        protected DataGrid GetDataGridControl(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            return (DataGrid)this.FindControl(oPropertyInfo.DataGridControlName);
        }

        /// <summary>
        /// Adds the id only if absent, then rebinds: "" plus 5 gives "5", "5" plus 7 gives "5,7",
        /// and adding 5 again leaves "5,7"; matching is exact text, so "05" and "5" differ.
        /// </summary>
        protected void ModifySelectedValues(string sSelectedValue, CCasesMonitorPropertyInfo oPropertyInfo)
        {
            HtmlInputHidden htiHidden = this.GetHiddenControl(oPropertyInfo);
            string[] asValues = htiHidden.Value.Split(',');
            bool bFind = false;

            for (int i = 0; i < asValues.Length; i++)
            {
                if (asValues[i] == sSelectedValue)
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                htiHidden.Value += ((htiHidden.Value.Length == 0) ? sSelectedValue : "," + sSelectedValue);
            }

            this.BindDataGrid(oPropertyInfo);
        }

        /// <summary>
        /// Calls DoSelectedIndexTreeChanged on both tree drop-downs; it runs after every add,
        /// whether from a combo or a tree.
        /// </summary>
        protected void CloseTreeDropDownControls()
        {
            this.m_tddLocation.DoSelectedIndexTreeChanged();
            this.m_tddPosition.DoSelectedIndexTreeChanged();
        }

        /// <summary>
        /// Shared add path for the combo buttons and for AddQsData when replaying query-string ids.
        /// </summary>
        protected void AddButtonClick(CCasesMonitorPropertyInfo oPropertyInfo, string sSelectedValue)
        {
            this.ModifySelectedValues(sSelectedValue, oPropertyInfo);
            this.CloseTreeDropDownControls();
        }

        protected void AddButtonClick(object sender, EventArgs e)
        {
            // The property name is the button ID minus its first three characters, so btnArea
            // gives Area; buttons must be named btn plus a GetPropertyInfo name.
            string sPropertyName = ((Control)sender).ID.Remove(0, 3);
            CCasesMonitorPropertyInfo oPropertyInfo = this.GetPropertyInfo(sPropertyName);
            DropDownList ddlCombo = this.GetComboControl(oPropertyInfo);

            if (ddlCombo.SelectedIndex != -1)
            {
                string sSelectedValue = ddlCombo.SelectedValue;
                this.AddButtonClick(oPropertyInfo, sSelectedValue);
            }
        }

        /// <summary>
        /// Removes the id shown in the row's second cell from the hidden list, then redirects, so
        /// the page seen after a delete is rebuilt from the query string by LoadQSData rather than
        /// by this postback.
        /// </summary>
        protected void DatagridDeleteItem(object source, DataGridCommandEventArgs e)
        {
            // Grid IDs carry a two-character prefix, so dgLocation gives Location.
            string sPropertyName = ((Control)source).ID.Remove(0, 2);
            CCasesMonitorPropertyInfo oPropertyInfo = this.GetPropertyInfo(sPropertyName);
            string sSelectedValue = e.Item.Cells[1].Text;
            HtmlInputHidden htiHidden = this.GetHiddenControl(oPropertyInfo);
            string[] asValues = htiHidden.Value.Split(',');

            StringBuilder sBuilder = new StringBuilder();
            //Rebuild the hidden control.
            for (int i = 0; i < asValues.Length; i++)
            {
                // Each entry equal to the deleted value is dropped and the rest rejoined with
                // commas: "5,7,9" minus 7 gives "5,9".
                if (asValues[i] != sSelectedValue)
                {
                    if (sBuilder.Length != 0) sBuilder.Append(",");
                    sBuilder.Append(asValues[i]);
                }
            }

            htiHidden.Value = sBuilder.ToString();

            //redraw the grid.
            Hashtable hsGrid = new Hashtable();
            // A fresh Hashtable is filled by the same handler the grid uses for pagination, so the
            // redirect keeps the other filters and the checkbox state.
            this.GDI_EGridRenderQuery(this, hsGrid);

            // Response.Redirect ends the current response by default, so no code after it runs and
            // the next request is a first load.
            Response.Redirect("CasesMonitor.aspx?" + this.A.BuildQueryString(hsGrid));
        }

        /// <summary>
        /// Tree-based add for Location and Position: btnLocation gives Location and the tree
        /// tddLocation; an empty selection adds nothing, yet both trees still get
        /// DoSelectedIndexTreeChanged.
        /// </summary>
        protected void AddFromTreeDropDownControl(object sender, EventArgs e)
        {
            string sPropertyName = ((Control)sender).ID.Remove(0, 3);
            CCasesMonitorPropertyInfo oPropertyInfo = this.GetPropertyInfo(sPropertyName);
            CTreeDropDown oCombo = this.GetTreeDropDownControl(oPropertyInfo);

            if (oCombo != null && oCombo.SelectedValue != string.Empty)
            {
                oCombo.DoSelectedIndexTreeChanged();
                string sSelectedValue = oCombo.SelectedValue;
                this.ModifySelectedValues(sSelectedValue, oPropertyInfo);
            }

            this.CloseTreeDropDownControls();
        }

        /// <summary>
        /// Turns the hidden list into integer ids, skipping empty entries: "5,,7" gives 5 and 7, ""
        /// gives an empty list, and a non-numeric entry makes Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        protected ArrayList GetArrayListFilter(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            ArrayList aFilters = new ArrayList();
            string[] asValues;

            asValues = this.GetHiddenControl(oPropertyInfo).Value.Split(',');
            for (int i = 0; i < asValues.Length; i++)
            {
                if (asValues[i] != string.Empty)
                {
                    aFilters.Add(Convert.ToInt32(asValues[i]));
                }
            }

            return aFilters;
        }

        /// <summary>
        /// Collects the five filter lists and the boss-user id, queries the data, HTML-encodes each
        /// full name, then draws the grid.
        /// </summary>
        protected void DrawGrid()
        {
            ArrayList aFilters_Area = this.GetArrayListFilter(this.GetPropertyInfo("Area"));
            ArrayList aFilters_Location = this.GetArrayListFilter(this.GetPropertyInfo("Location"));
            ArrayList aFilters_Role = this.GetArrayListFilter(this.GetPropertyInfo("Role"));
            ArrayList aFilters_Skill = this.GetArrayListFilter(this.GetPropertyInfo("Skill"));
            ArrayList aFilters_Position = this.GetArrayListFilter(this.GetPropertyInfo("Position"));
            // -1 is passed unless chkOnlyUserInformation exists and is ticked, in which case the
            // current user's id is used.
            int idBossUser = -1;

            HtmlInputCheckBox chkOnlyUser = (HtmlInputCheckBox)this.FindControl("chkOnlyUserInformation");
            if (chkOnlyUser != null && chkOnlyUser.Checked)
            {
                idBossUser = oUser.idUser;
            }

            DataTable dtData = this.GetCasesMonitorData(aFilters_Area, aFilters_Location, aFilters_Role, aFilters_Skill, aFilters_Position, idBossUser);

            //HTMLEncode names
            foreach (DataRow dr in dtData.Rows)
            {
                dr["fullname"] = HttpUtility.HtmlEncode(dr["fullname"].ToString());

            }


            this.DrawCasesMonitorGrid(dtData);

        }

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent wires handlers before base.OnInit and reaches the buttons and grids
        /// through FindControl, so those controls must already exist here.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.

            InitializeComponent();
            base.OnInit(e);
        }

        private void Page_Load(object sender, EventArgs e)
        {
            // Binding and query-string replay run only on the first request, which is also what
            // the redirect after a delete produces.
            if (!this.IsPostBack)
            {
                this.BindData();
                this.LoadQSData();
            }

            // Set text for label / button controls
            this.SetCultureData();
        }

        /// <summary>
        /// Replays each hidden list and unticks the checkbox only when its value is "off"; any
        /// other value leaves the checkbox as the markup sets it.
        /// </summary>
        private void LoadQSData()
        {
            this.AddQsData(this.GetPropertyInfo("Area"));
            this.AddQsData(this.GetPropertyInfo("Role"));
            this.AddQsData(this.GetPropertyInfo("Skill"));
            this.AddQsData(this.GetPropertyInfo("Location"));
            this.AddQsData(this.GetPropertyInfo("Position"));

            if (this.A.ReadQFString("chkOnlyUserInformation", string.Empty) == "off")
            {
                ((HtmlInputCheckBox)FindControl("chkOnlyUserInformation")).Checked = false;
            }
        }

        /// <summary>
        /// Splits the string read under the hidden field's name (h_Area and so on) and adds each
        /// non-empty id through AddButtonClick, so the grid is rebound once per id.
        /// </summary>
        private void AddQsData(CCasesMonitorPropertyInfo oPropertyInfo)
        {
            string[] idList = this.A.ReadQFString(oPropertyInfo.HiddenControlName).Split(',');
            foreach (string sId in idList)
            {
                if (sId != string.Empty)
                {
                    this.AddButtonClick(oPropertyInfo, sId);
                }
            }
        }

        /// <summary>
        /// Area, Skill and Role add from combos while Position and Location add from tree
        /// drop-downs; all five grids share one delete handler that derives the property from the
        /// grid's ID.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btnArea.Click += new EventHandler(this.AddButtonClick);
            this.m_btnSkill.Click += new EventHandler(this.AddButtonClick);

            this.m_dgArea.DeleteCommand += new DataGridCommandEventHandler(this.DatagridDeleteItem);
            this.m_dgSkill.DeleteCommand += new DataGridCommandEventHandler(this.DatagridDeleteItem);

            this.m_btnRole.Click += new EventHandler(AddButtonClick);
            this.m_btnPosition.Click += new EventHandler(AddFromTreeDropDownControl);

            this.m_dgRole.DeleteCommand += new DataGridCommandEventHandler(this.DatagridDeleteItem);
            this.m_dgPosition.DeleteCommand += new DataGridCommandEventHandler(this.DatagridDeleteItem);

            this.m_btnLocation.Click += new EventHandler(AddFromTreeDropDownControl);

            this.m_dgLocation.DeleteCommand += new DataGridCommandEventHandler(this.DatagridDeleteItem);

            this.Load += new EventHandler(Page_Load);
        }
        #endregion
    }

    /// <summary>
    /// Serialize properties from case monitor query
    /// </summary>
    public class CCasesMonitorPropertyInfo
    {
        /// <summary>
        /// Name as written in GetPropertyInfo's case labels; every control name and the parent
        /// column name are built from it.
        /// </summary>
        private string m_sPropertyName;
        public EEntityId m_oEntityId;
        public string m_sSurrogateKeyName;
        public string m_sDisplayAttribName;
        /// <summary>
        /// True only for Location and Position as built by GetPropertyInfo; it switches on the
        /// idOrg lookup and root relabelling in the tree data.
        /// </summary>
        public bool m_bOrganizationRelated;

        #region properties

        /// <summary>
        /// Location gives idParentLocation; used as the tree drop-down's ParentField and as a
        /// GetDataTable argument.
        /// </summary>
        public string ParentProperty
        {
            get { return "idParent" + this.m_sPropertyName; }
        }

        /// <summary>
        /// These prefixes must match the page's control IDs: Area gives h_Area, ddlArea, dgArea and
        /// tddArea.
        /// </summary>
        public string HiddenControlName
        {
            get { return "h_" + this.m_sPropertyName; }
        }

        public string ComboControlName
        {
            get { return "ddl" + this.m_sPropertyName; }
        }

        public string DataGridControlName
        {
            get { return "dg" + this.m_sPropertyName; }
        }

        public string TreeDropControlName
        {
            get { return "tdd" + this.m_sPropertyName; }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sPropertyName">Name of the property in the database</param>
        /// <param name="oEntityId">Entity that holds the property</param>
        /// <param name="sSurrogateKeyName">Name of the surrogate key</param>
        /// <param name="sDisplayAttribName">Name of the display attribute</param>
        public CCasesMonitorPropertyInfo(string sPropertyName, EEntityId oEntityId, string sSurrogateKeyName, string sDisplayAttribName)
        {
            // The four-argument form leaves the property not organization related.
            this.m_sPropertyName = sPropertyName;
            this.m_oEntityId = oEntityId;
            this.m_sDisplayAttribName = sDisplayAttribName;
            this.m_sSurrogateKeyName = sSurrogateKeyName;
            this.m_bOrganizationRelated = false;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sPropertyName">Name of the property in the database</param>
        /// <param name="oEntityId">Entity that holds the property</param>
        /// <param name="sSurrogateKeyName">Name of the surrogate key</param>
        /// <param name="sDisplayAttribName">Name of the display attribute</param>
        /// <param name="bOrganizationRelated">Indicates that the property is organization related: Names like position and location.</param>
        public CCasesMonitorPropertyInfo(string sPropertyName, EEntityId oEntityId, string sSurrogateKeyName, string sDisplayAttribName, bool bOrganizationRelated)
        {
            this.m_sPropertyName = sPropertyName;
            this.m_oEntityId = oEntityId;
            this.m_sDisplayAttribName = sDisplayAttribName;
            this.m_sSurrogateKeyName = sSurrogateKeyName;
            this.m_bOrganizationRelated = bOrganizationRelated;
        }
    }
}
