/*
 * Server control that shows the selected row of a hierarchical DataTable as a text label with a
 * button beside it. Clicking the button toggles a panel holding a tree built from rows linked
 * through ParentField. The child controls are created once in OnInit, and a DataBind requested
 * before then is deferred until they exist. The selection lives in two labels, both written only
 * by SetLabelText: the hidden lblSelectedValue holds the node ID, or "-1" when nothing is
 * selected, and lblSelectedText holds the shown text. Subscribers learn of a changed selection
 * through DoSelectedIndexTreeChanged, which runs on the tree's postback or, when AutoPostBack is
 * off, when the button closes the panel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.Web.UI.WebControls;
using TreeNode = Microsoft.Web.UI.WebControls.TreeNode;
using TreeView = Microsoft.Web.UI.WebControls.TreeView;
using TreeNodeCollection = Microsoft.Web.UI.WebControls.TreeNodeCollection;

namespace PrireNor.UI.Controls
{
	public class CTreeDropDown : WebControl
	{
		private DataTable dtDataSource;
		private string sTextField = string.Empty;
		private string sValueField = string.Empty;
		private string sParentField = string.Empty;
		private string sSortField = string.Empty;
		/// <summary>
		/// With the default '' the root rows are those whose parent column equals the empty string;
		/// the value NULL, in any case, switches the root filter to IS NULL.
		/// </summary>
		private string sParentNullValue = "''";
		/// <summary>
		/// ID of the row to preselect while the tree is filled; its ancestors are expanded as well.
		/// </summary>
		private string sInitialSelectedValue = string.Empty;
		private int iTextWidth = 300;
		private bool m_bUseLayer = true;
		/// <summary>
		/// Set by a DataBind that arrives before the child controls exist, and consumed in OnInit.
		/// </summary>
		private bool m_bPendingDataBind;
		private bool m_bApplyPanelStyleProperties;
		private bool m_bAutoPostBack = true;

		#region Event
		// Events
		public event SelectedIndexChangeHandler SelectedIndexChanged;
		#endregion //Event

		#region Properties
		// Properties
		public DataTable DataSource
		{
			set{dtDataSource = value;}
			get{return dtDataSource;}
		}

		public string TextField{set{sTextField = value;} get{return sTextField;}}

		public string ValueField{set{sValueField = value;} get{return sValueField;}}

		public string SortField{set{sSortField = value;} get{return sSortField;}}

		public string ParentField{set{sParentField = value;} get{return sParentField;}}

		/// <summary>
		/// The value is upper-cased and later inserted verbatim into a RowFilter, so a quoted
		/// literal such as 'root' ends up filtering on 'ROOT'.
		/// </summary>
		public string ParentNullValue{set{sParentNullValue = value.ToUpper();} get{return sParentNullValue;}}

		public string SelectedText
		{get{return lblSelectedText.Text;}}

		public bool ApplyPanelStyleProperties
		{
			get{return m_bApplyPanelStyleProperties;}
			set{m_bApplyPanelStyleProperties = value;}
		}

		/// <summary>
		/// The setter acts only when the value differs from the current one and a node with that ID
		/// exists; unknown values leave the selection unchanged. Because lblSelectedValue still
		/// holds the old ID when DoSelectedIndexTreeChanged runs, the event fires with AutoPostBack
		/// off, while with it on it fires only if the panel is open. This requires the child
		/// controls, so it works only after OnInit.
		/// </summary>
		public string SelectedValue
		{
			get
			{
				return lblSelectedValue.Text;
			}
			set
			{
				if(lblSelectedValue.Text!=value)
				{
					TreeNode oTN = CTreeDropDown.FindNodeByValue(tvTreeView,value);
					if(oTN!=null)
					{
						tvTreeView.SelectedNodeIndex = oTN.GetNodeIndex();
						DoSelectedIndexTreeChanged();
						this.SetLabelText(oTN);
					}

				}
			}
		}

		/// <summary>
		/// Counts only top-level nodes, and returns 0 before the tree has been created.
		/// </summary>
		public int Count{get{return tvTreeView!=null?tvTreeView.Nodes.Count:0;}}
		public string SelectedIndex
		{
			get{return tvTreeView.SelectedNodeIndex;}
		}

		public string InitialSelectedValue{set{sInitialSelectedValue = value;}}

		public int TextWidth
		{
			get
			{
				return iTextWidth;
			}
			set
			{
				// A width set before the controls exist is picked up later by CreateControls.
				iTextWidth = value;
				if(lblSelectedText != null)
				{
					lblSelectedText.Width = Unit.Pixel(this.iTextWidth);
				}
			}
		}

		public bool AutoPostBack
		{
			get {return m_bAutoPostBack;}
			set
			{
				m_bAutoPostBack = value;
				if(tvTreeView != null)
				{
					// Pushed to the tree only if it already exists; otherwise CreateControls
					// copies the field.
					tvTreeView.AutoPostBack = m_bAutoPostBack;
				}
			}
		}

		public bool UseLayer
		{
			get{return m_bUseLayer;}
			set{m_bUseLayer = value;}
		}
		#endregion //Properties

		#region Control Definitions
		// Controles

		/* Estos son los controles visibles */
		protected Label		    lblSelectedText;
		protected Label			lblSelectedValue;
		protected TreeView		tvTreeView;
		protected ImageButton	ibtnShowDropDown;
		protected HtmlInputHidden	hdnGoto;
		protected Panel			pnlDropDown;
		#endregion //Control Definitions

		public CTreeDropDown() {}

		#region Events
		// Manejadores de Eventos
		private void Page_Load(object sender, EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			// Controls must exist before the deferred DataBind runs, because DataBind only records
			// the request while pnlDropDown is null.
			CreateControls();

			//
			// Hacer Data Bind si existe alguna petición previa
			//
			if (this.m_bPendingDataBind) { this.DataBind(); this.m_bPendingDataBind = false; }

			//
			// Necesario para el diseñador
			//
			this.Load += new EventHandler(Page_Load);
			base.OnInit(e);
		}

		protected override void OnLoad(EventArgs e)
		{
		}
		#endregion //Events

		#region Helper functions
		// Funciones de Ayuda
		// Crear Control
		private void CreateControls()
		{
			// Control
			if(this.pnlDropDown != null) return;

			// Respaldar los id's asignados por el del usuario. Calcular id's para controles compuestos
			string sId = this.ID + "__";

			// DropDown
			this.pnlDropDown = new Panel();
			this.pnlDropDown.ID = sId + "pnlDropDown";
			// The panel starts hidden, and ibtnShowDropDown_Click toggles it.
			this.pnlDropDown.Visible = false;
			// The style properties are copied only at creation, so they must be set before OnInit
			// to affect the panel.
			if(this.m_bApplyPanelStyleProperties)
			{
				this.pnlDropDown.BackColor		= this.BackColor;
				this.pnlDropDown.BorderColor	= this.BorderColor;
				this.pnlDropDown.BorderStyle	= this.BorderStyle;
				this.pnlDropDown.BorderWidth	= this.BorderWidth;
				this.pnlDropDown.Width			= Unit.Pixel(this.iTextWidth);
			}

			this.tvTreeView = new TreeView();
			this.tvTreeView.ID = sId + "tvTreeView";
			this.tvTreeView.AutoPostBack = this.m_bAutoPostBack;
			this.tvTreeView.EnableViewState = true;

			this.hdnGoto = new HtmlInputHidden();
			this.hdnGoto.ID = sId + "hdnGoto";
			// "0" marks the panel closed and "1" marks it open; the click handler keeps it in step
			// with the panel's visibility.
			this.hdnGoto.Value = "0";

			this.pnlDropDown.Controls.Add(this.tvTreeView);
			this.pnlDropDown.Controls.Add(this.hdnGoto);

			// Value Label
			this.lblSelectedValue = new Label();
			this.lblSelectedValue.ID = sId + "lblSelectedValue";
			this.lblSelectedValue.Visible = false;

			//Table tempalate
			HtmlTable TemplateTable = new HtmlTable();
			TemplateTable.CellSpacing = 0;
			TemplateTable.CellPadding = 0;
			TemplateTable.Border = 0;
			TemplateTable.Width = this.iTextWidth.ToString() + "px";
			HtmlTableRow TemplateRow = new HtmlTableRow();
			HtmlTableCell TextCell = new HtmlTableCell();
			TextCell.VAlign = "top";
			TextCell.Align = "left";
			TextCell.BgColor = "#ffffff";
			// Selected Text
			this.lblSelectedText  = new Label();
			this.lblSelectedText.ID = sId + "lblSelectedText";
			this.lblSelectedText.Visible = true;
			this.lblSelectedText.BorderWidth = Unit.Pixel(1);
			this.lblSelectedText.BorderColor = Color.Black;	
			this.lblSelectedText.Width = Unit.Pixel(this.iTextWidth);
			this.lblSelectedText.Height = Unit.Pixel(18);
			this.lblSelectedText.Style.Add("white-space", "nowrap");
			TextCell.Controls.Add(lblSelectedText);

			HtmlTableCell CellBtnDropDown = new HtmlTableCell();
			CellBtnDropDown.VAlign = "top";
			CellBtnDropDown.Align = "left";
			// Button
			this.ibtnShowDropDown = new ImageButton();
			this.ibtnShowDropDown.ID = sId + "ibtnShowDropDown";
			this.ibtnShowDropDown.Visible = true;
			this.ibtnShowDropDown.BorderWidth = Unit.Pixel(1);
			this.ibtnShowDropDown.BorderColor = Color.Black;	
			this.ibtnShowDropDown.Height = Unit.Pixel(16);
			this.ibtnShowDropDown.Width = Unit.Pixel(16);
			string sRelUri = this.Page.Request.Url.AbsolutePath;
			// Takes the path up to "/app/", matched in any case, and appends the image path, so
			// /site/App/page.aspx gives /site/img/tools/DropDownBtn.gif. A path without "/app/"
			// makes IndexOf return -1, and Substring then throws.
			this.ibtnShowDropDown.ImageUrl = sRelUri.Substring(0,sRelUri.ToLower().IndexOf("/app/")) + "/img/tools/DropDownBtn.gif";
			CellBtnDropDown.Controls.Add(ibtnShowDropDown);

			TemplateRow.Cells.Add(TextCell);
			TemplateRow.Cells.Add(CellBtnDropDown);
			TemplateTable.Rows.Add(TemplateRow);

			// Adicionar a la jerarquía de controles
			this.Controls.Add(this.lblSelectedValue);
			this.Controls.Add(TemplateTable);
			this.Controls.Add(this.pnlDropDown);

			// Suscribir los manejadores
			this.ibtnShowDropDown.Click += new ImageClickEventHandler(this.ibtnShowDropDown_Click);
			this.tvTreeView.SelectedIndexChange +=new Microsoft.Web.UI.WebControls.SelectEventHandler(this.tvTreeView_SelectedIndexChanged);
		}

		/// <summary>
		/// Before CreateControls has run, the call only sets m_bPendingDataBind, and OnInit replays
		/// it.
		/// </summary>
		public override void DataBind()
		{
			//
			// El control Render no existen
			//
			if(this.pnlDropDown == null) { this.m_bPendingDataBind = true; return; }

			//
			// Enlazar los data bindings del control y los hijos
			//
			base.DataBind();

			//
			// Llenar el árbol
			//
			if(this.DataSource!=null
				&& this.ValueField!=string.Empty
				&& this.ParentField!=string.Empty
				&& this.TextField!=string.Empty
				&& this.tvTreeView.Nodes.Count<=0)
			{
				// Filling happens only when the three field names are set and the tree is still
				// empty, so repeated DataBind calls do not duplicate nodes.
				this.FillTreeView(this.tvTreeView,this.DataSource,this.sInitialSelectedValue,this.ValueField,this.ParentField,this.TextField);
			}

			// The label follows the tree's selected index only when an initial value was given;
			// otherwise it shows the placeholder and "-1".
			if(this.tvTreeView.Nodes.Count>0 && this.sInitialSelectedValue!=null && this.sInitialSelectedValue.Length>0)
			{
				this.SetLabelText(tvTreeView.GetNodeFromIndex(tvTreeView.SelectedNodeIndex));
			}
			else
			{
				this.SetLabelText(null);
			}
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if(this.SelectedIndexChanged != null)
			{
				this.SelectedIndexChanged(this,e);
			}
		}
		#endregion //Helper functions

		#region Event Handlers
		// Manejadores de Eventos
		private void ibtnShowDropDown_Click(object sender, ImageClickEventArgs e)
		{
			// Detectar el tipo de evento propagado por el ImageButton
			if(this.pnlDropDown.Visible)
			{
				// With AutoPostBack off, selecting a node raises nothing, so closing the panel is
				// the point where the selection is committed and the event may fire.
				if(!this.m_bAutoPostBack)
				{
					this.DoSelectedIndexTreeChanged();
				}
				this.pnlDropDown.Visible = false;
				if(this.m_bUseLayer && this.pnlDropDown.Style["POSITION"]!=null)
					this.pnlDropDown.Style.Remove("POSITION");
				this.hdnGoto.Value = "0";
			}
			else
			{
				this.pnlDropDown.Visible = true;
				if(this.m_bUseLayer && this.pnlDropDown.Style["POSITION"]==null)
				this.pnlDropDown.Style.Add("POSITION","absolute");
				this.hdnGoto.Value = "1";
			}
		}

		private void tvTreeView_SelectedIndexChanged(object sender, Microsoft.Web.UI.WebControls.TreeViewSelectEventArgs e)
		{
			// With AutoPostBack on, the tree's own postback commits the selection immediately.
			if(this.m_bAutoPostBack)
			{
				this.DoSelectedIndexTreeChanged();
			}
		}

		public void DoSelectedIndexTreeChanged()
		{
			bool bDoEvent;
			// With AutoPostBack on, the event fires only while the panel is open. With it off, the
			// event fires only when a node is selected and its ID differs from the stored value.
			// For example, reselecting the node whose ID is already in lblSelectedValue raises
			// nothing.
			if(this.m_bAutoPostBack)
			{
				bDoEvent = this.pnlDropDown.Visible;
			}
			else
			{
				TreeNode oSelectedNode = tvTreeView.GetNodeFromIndex(tvTreeView.SelectedNodeIndex);
				bDoEvent = oSelectedNode!=null?this.lblSelectedValue.Text!=((BaseChildNode) oSelectedNode).ID:false;
			}
			if(bDoEvent)
			{
				this.SetLabelText(tvTreeView.GetNodeFromIndex(tvTreeView.SelectedNodeIndex));
				if(this.m_bAutoPostBack)
				{
					// Closing the panel after a postback selection makes the control collapse back
					// to the label.
					this.pnlDropDown.Visible = false;
				}

				this.OnSelectedIndexChanged(EventArgs.Empty);
			}
		}

		#endregion //Event Handlers

		private void SetLabelText(TreeNode tnSelNode)
		{
			// Node IDs come from BaseChildNode, so the node is cast to reach them; a null node
			// leads to the placeholder text and value "-1".
			string sSelectedValue = tnSelNode == null? null : ((BaseChildNode) tnSelNode).ID;
			string sSelectedText = tnSelNode == null? null : tnSelNode.Text;

			if (sSelectedValue == null)
			{
				this.lblSelectedText.Text = "------------------------";
				this.lblSelectedValue.Text = "-1";
				// The early return skips the sizing below, so the placeholder keeps the width
				// already set in CreateControls.
				return;
			}
			else
			{
				this.lblSelectedText.Text = "&nbsp;&nbsp;" + sSelectedText;
				this.lblSelectedValue.Text = sSelectedValue;
			}

			this.lblSelectedText.Width = Unit.Pixel(this.iTextWidth);
			this.lblSelectedText.Style.Add("width",this.iTextWidth.ToString() + "px");
			this.lblSelectedText.Height = Unit.Pixel(18);
		}

		/// <summary>
		/// Starts at the root level, where the empty parent value selects the ParentNullValue
		/// filter.
		/// </summary>
		protected void FillTreeView(TreeView tvControl, DataTable dtData, string sSelVal, string sIdField, string sIdParentField, string sDisplayField)
		{
			this.FillTreeNode(tvControl,tvControl.Nodes,dtData,sSelVal,sIdField,sIdParentField,sDisplayField,"");
		}

		/// <summary>
		/// Builds one DataView per level, filtered to the children of sParentVal and optionally
		/// sorted, then recurses depth-first for each row. For example, with ParentField IdParent
		/// and parent 7 the filter is IdParent = '7', and a quote in the value is doubled.
		/// </summary>
		private void FillTreeNode(TreeView tvControl,TreeNodeCollection tvNodeCol, DataTable dtData, string sSelVal, string sIdField, string sIdParentField, string sDisplayField, string sParentVal)
		{
			DataView dvData = new DataView();
			dvData.Table = dtData;
			if(sParentVal == "")
			{
				dvData.RowFilter = sIdParentField + (this.ParentNullValue.ToUpper()=="NULL"? " IS NULL" : " = " + this.ParentNullValue);
			}
			else
			{
				dvData.RowFilter = sIdParentField + " = '" + sParentVal.Replace("'", "''") + "' ";
			}
			if(this.sSortField!=string.Empty) dvData.Sort = this.sSortField;
			int i=0;
			foreach(DataRowView oRow in dvData)
			{
				TreeNode oTN = new TreeNode();
				oTN.Text = oRow[sDisplayField].ToString();
				if(this.m_bApplyPanelStyleProperties)
				{
					oTN.Text += "&nbsp;&nbsp;";
				}
				oTN.ID = oRow[sIdField].ToString();
				tvNodeCol.Add(oTN);
				// tvNodeCol[i] is the node just added, because each collection passed here starts
				// empty and gains exactly one node per loop pass.
				this.FillTreeNode(tvControl,tvNodeCol[i].Nodes,dtData,sSelVal,sIdField,sIdParentField,sDisplayField,oRow[sIdField].ToString());
				// After the row matching the initial value is selected, the loop climbs through
				// the parents while they are tree nodes, stopping at the TreeView, and expands
				// each one. The matched node itself stays collapsed.
				if(oRow[sIdField].ToString()==sSelVal)
				{
					tvControl.SelectedNodeIndex = oTN.GetNodeIndex();
					TreeNode oParentNode = oTN;
					while(((BaseChildNode) oParentNode).Parent.GetType()==oTN.GetType())
					{
						oParentNode = (TreeNode)((BaseChildNode) oParentNode).Parent;
						oParentNode.Expanded = true;
					}
				}

				i++;
			}
		}

		/// <summary>
		/// Depth-first search that returns the first node, in display order, whose ID equals
		/// sValue, or null when no node matches.
		/// </summary>
		public static TreeNode FindNodeByValue(TreeView tvTree, string sValue)
		{
			return CTreeDropDown.FindNodeByValue(tvTree.Nodes,sValue);
		}

		private static TreeNode FindNodeByValue(TreeNodeCollection tncChildNodes, string sValue)
		{
			// заглянем в массив дочерних узлов в поисках
			for (int i=0; i<tncChildNodes.Count; i++)
			{
				if (((BaseChildNode) tncChildNodes[i]).ID == sValue)
				{
					return tncChildNodes[i];
				}
				else if (tncChildNodes[i].Nodes.Count>0)
				{
					// если не нашли - заглянем в потомков
					TreeNode tnNode = CTreeDropDown.FindNodeByValue(tncChildNodes[i].Nodes,sValue);

					// если что-нибудь нашли - вернем
					if (tnNode!=null)
					{
						return tnNode;
					}
				}
			}

			// если не нашли ничего - вернем ничего.
			return null;
		}
	}
}
