using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrireNor.PM.UI.Controls.CustomArtifacts
{
  public class FrmCustomArtifactTypesManager : DevComponents.DotNetBar.Office2007Form
	{
    #region ================================================================ Fields

    private PrireNor.PM.BusinessEntities.DiagramModel _model;
    private PrireNor.PM.BusinessEntities.Interfaces.ICustomArtifactTypeManager _customArtifactTypeManager;
    private PrireNor.PM.BusinessEntities.Interfaces.IPersistenceManager<PrireNor.PM.BusinessEntities.DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> _persistenceManager;
    private System.ComponentModel.IContainer components;
    private DevComponents.DotNetBar.Controls.GroupPanel CustomArtifactTypesGroup;
    private Infragistics.Win.Misc.UltraFlowLayoutManager LayoutManager;
    private DevComponents.DotNetBar.PanelEx panelEx;
    private DevComponents.DotNetBar.PanelEx pnlButtons;
    private DevComponents.DotNetBar.ButtonX btnXClose;
    private DevComponents.DotNetBar.ButtonX btnXImport;
    private DevComponents.DotNetBar.ButtonX btnXExport;
    private DevComponents.DotNetBar.ButtonX btnXDelete;
    private DevComponents.DotNetBar.ButtonX btnXEdit;
    private DevComponents.DotNetBar.ButtonX btnXNew;
    #endregion

    #region ================================================================ Properties

    public PrireNor.PM.BusinessEntities.DiagramModel Model
    {
      set { this._model = value; }
    }

    public PrireNor.PM.BusinessEntities.Interfaces.ICustomArtifactTypeManager CustomArtifactTypeManager
    {
      get { return _customArtifactTypeManager; }
      set { _customArtifactTypeManager = value; }
    }

    public PrireNor.PM.BusinessEntities.Interfaces.IPersistenceManager<PrireNor.PM.BusinessEntities.DiagramModel, PrireNor.PM.BusinessEntities.BPMN20.ElementType> PersistenceManager
    {
      set { _persistenceManager = value; }
    }

    #endregion

    #region ================================================================ Constructors and initialization
    public FrmCustomArtifactTypesManager()
		{
			InitializeComponent();
		}

    private void OnLoad(object sender, EventArgs e)
    {
      this.LayoutManager.SuspendLayout();

      foreach (PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType in this._customArtifactTypeManager.CustomArtifactTypes)
      {
        this.AddThumbnail(customArtifactType);
      }
      this.LayoutManager.ResumeLayout();
      this.LayoutManager.PerformLayout(true);
    }

    #endregion

    #region ================================================================ Event handlers
    private void NewCustomArtifactType_Click(object sender, EventArgs e)
    {
      PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType = FrmCustomArtifactTypesManager.CreateNewCustomArtifactType(this._customArtifactTypeManager);
      if (customArtifactType != null)
      {
        this.AddThumbnail(customArtifactType);
      }
    }

    private void EditCustomArtifactType_Click(object sender, EventArgs e)
    {
      PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection selectedCustomArtifactTypes = GetSelectedCustomArtifactTypes();
      if (selectedCustomArtifactTypes.Count != 1)
      {
        PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
          this,
          PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_SelectEdit,
          PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeDefinition,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Asterisk,
          System.Windows.Forms.MessageBoxDefaultButton.Button1,
          System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
        frmMsgBox.ShowDialog();
        return;
      }

      if (selectedCustomArtifactTypes.Count == 1)
      {
        PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType = selectedCustomArtifactTypes[0];
        this.EditCustomArtifactType(customArtifactType);
        this._customArtifactTypeManager.SaveCustomArtifactTypes();
        this.ChangeThumbnail(customArtifactType);
        PrireNor.PM.BusinessEntities.Common.CustomArtifactType foundCustomArtifactType = this._model.CustomArtifactTypes[customArtifactType.Id];
        if (foundCustomArtifactType != null)
        {
          this._persistenceManager.PersistCurtomArtifactType(_model, customArtifactType);
        }
      }
    }

    private void DeleteCustomArtifactType_Click(object sender, EventArgs e)
    {
      PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection selectedCustomArtifactTypes = GetSelectedCustomArtifactTypes();
      if (selectedCustomArtifactTypes.Count == 0)
      {
        PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
          this,
          PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_SelectDelete,
          PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeDelete,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Asterisk,
          System.Windows.Forms.MessageBoxDefaultButton.Button1,
          System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
        frmMsgBox.ShowDialog();
        return;
      }

      PrireNor.PM.UI.Controls.Common.FrmMessageBox frmQuestionMessageBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
          this,
          PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ConfirmDelete,
          PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeDelete,
          System.Windows.Forms.MessageBoxButtons.OKCancel,
          System.Windows.Forms.MessageBoxIcon.Exclamation,
          System.Windows.Forms.MessageBoxDefaultButton.Button1,
          System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
      if (frmQuestionMessageBox.ShowDialog() == DialogResult.OK)
      {
        foreach (PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType in selectedCustomArtifactTypes)
        {
          this._customArtifactTypeManager.CustomArtifactTypes.Remove(customArtifactType);
          this.RemoveThumbnail(customArtifactType);
        }
        this._customArtifactTypeManager.SaveCustomArtifactTypes();
      }
    }

    private void ExportCustomArtifactType_Click(object sender, EventArgs e)
    {
      PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection selectedCustomArtifactTypes = GetSelectedCustomArtifactTypes();
      if (selectedCustomArtifactTypes.Count == 0)
      {
        PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
          this,
          PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ExportSelect,
          PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeExport,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Asterisk,
          System.Windows.Forms.MessageBoxDefaultButton.Button1,
          System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
        frmMsgBox.ShowDialog();
        return;
      }
      using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
      {
        saveFileDialog.Title = PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeExport;
        saveFileDialog.Filter = PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_Filter;
        saveFileDialog.FileName = PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactTypes_DefaultExportFileName;
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
          this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
          this._customArtifactTypeManager.SaveCustomArtifactTypesToFile(saveFileDialog.FileName, selectedCustomArtifactTypes);
          this.Cursor = System.Windows.Forms.Cursors.Default;

          PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
            this,
            PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ExportSuccessfull,
            PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeExport,
            System.Windows.Forms.MessageBoxButtons.OK,
            System.Windows.Forms.MessageBoxIcon.Asterisk,
            System.Windows.Forms.MessageBoxDefaultButton.Button1,
            System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
          frmMsgBox.ShowDialog();
        }
      }
    }

    private void ImportCustomArtifactType_Click(object sender, EventArgs e)
    {
      try
      {
        using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
        {
          openFileDialog.Title = PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeImport;
          openFileDialog.Filter = PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_Filter;
          if (openFileDialog.ShowDialog() == DialogResult.OK)
          {
            PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection customArtifactTypeCollection = new PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection();
            customArtifactTypeCollection = this._customArtifactTypeManager.LoadCustomArtifactTypesFromFile(openFileDialog.FileName);
            if (customArtifactTypeCollection != null)
            {
              int replacements = 0;
              foreach (PrireNor.PM.BusinessEntities.Common.CustomArtifactType loadedCustomArtifactType in customArtifactTypeCollection)
              {
                foreach (PrireNor.PM.BusinessEntities.Common.CustomArtifactType existingCustomArtifactType in this._customArtifactTypeManager.CustomArtifactTypes)
                {
                  if (loadedCustomArtifactType.Id == existingCustomArtifactType.Id)
                  {
                    replacements = replacements + 1;
                    break;
                  }
                }
              }

              bool replaceExisting = false;
              if (replacements != 0)
              {
                PrireNor.PM.UI.Controls.Common.FrmMessageBox frmQuestionMessageBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
                  this,
                  PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ImportReplaceConfirm,
                  PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeImport,
                  System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                  System.Windows.Forms.MessageBoxIcon.Question,
                  System.Windows.Forms.MessageBoxDefaultButton.Button2,
                  System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                
                DialogResult msgResult = frmQuestionMessageBox.ShowDialog();
               
                if (msgResult == DialogResult.Cancel){
                    return;
                }
                if (msgResult == DialogResult.Yes)
                {
                  replaceExisting = true;
                }
              }

              this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
              this._customArtifactTypeManager.Import(customArtifactTypeCollection, replaceExisting);
              this.ResetThumbnails();
              this.Cursor = System.Windows.Forms.Cursors.Default;

              PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
                this,
                PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ImportSuccessfull,
                PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeImport,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Asterisk,
                System.Windows.Forms.MessageBoxDefaultButton.Button1,
                System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
              frmMsgBox.ShowDialog();
            }
          }
        }
      }
      catch (Exception)
      {
        PrireNor.PM.UI.Controls.Common.FrmMessageBox frmMsgBox = new PrireNor.PM.UI.Controls.Common.FrmMessageBox(
          this,
          PrireNor.PM.Resources.UI.Controls.Messages.CustomArtifactType_ImportUnsuccessfull,
          PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeImport,
          System.Windows.Forms.MessageBoxButtons.OK,
          System.Windows.Forms.MessageBoxIcon.Exclamation,
          System.Windows.Forms.MessageBoxDefaultButton.Button1,
          System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
        frmMsgBox.ShowDialog();
      }
    }

    private void OnClose(object sender, EventArgs e)
    {
      this.Close();
    }

    #endregion

    #region ================================================================ Private methods

    public static PrireNor.PM.BusinessEntities.Common.CustomArtifactType CreateNewCustomArtifactType(PrireNor.PM.BusinessEntities.Interfaces.ICustomArtifactTypeManager customArtifactTypeManager)
    {
      // Create the new custom artifact type and edit it
      PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType = new PrireNor.PM.BusinessEntities.Common.CustomArtifactType();
      customArtifactType.Id = Guid.NewGuid();

      EditCustomArtifactType editCustomArtifactType = new EditCustomArtifactType();
      editCustomArtifactType.CustomArtifactType = customArtifactType;

      using (Common.ControlDialog editCustomArtifactTypeDialog = new Common.ControlDialog())
      {
        editCustomArtifactTypeDialog.Control = editCustomArtifactType;
        editCustomArtifactTypeDialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeDefinition;
        editCustomArtifactTypeDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
        editCustomArtifactTypeDialog.MaximizeBox = false;
        editCustomArtifactTypeDialog.MinimumSize = new Size(400, 220);

        if (editCustomArtifactTypeDialog.ShowDialog() == DialogResult.OK)
        {
          customArtifactTypeManager.CustomArtifactTypes.Add(editCustomArtifactType.CustomArtifactType);

          customArtifactTypeManager.SaveCustomArtifactTypes();

          return customArtifactType;
        }
      }
      // If editor is cancelled, return null
      return null;
    }

    private PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection GetSelectedCustomArtifactTypes()
    {
      PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection _customArtifactTypes = new PrireNor.PM.BusinessEntities.Common.CustomArtifactTypeCollection();
      foreach (Control control in this.CustomArtifactTypesGroup.Controls)
      {
        Common.ThumbnailControl thumbnail = control as Common.ThumbnailControl;
        if (thumbnail != null)
        {
          if (thumbnail.Checked)
          {
            PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType = thumbnail.Tag as PrireNor.PM.BusinessEntities.Common.CustomArtifactType;
            if (customArtifactType != null)
            {
              _customArtifactTypes.Add(customArtifactType);
            }
          }
        }
      }
      return _customArtifactTypes;
    }

    private void EditCustomArtifactType(PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType)
    {
      EditCustomArtifactType editCustomArtifactType = new EditCustomArtifactType();
      editCustomArtifactType.CustomArtifactType = customArtifactType;

      using (Common.ControlDialog editCustomArtifactTypeDialog = new Common.ControlDialog())
      {
        editCustomArtifactTypeDialog.Control = editCustomArtifactType;
        editCustomArtifactTypeDialog.Text = PrireNor.PM.Resources.UI.Controls.CaptionStrings.CustomArtifactTypeDefinition;
        editCustomArtifactTypeDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
        editCustomArtifactTypeDialog.MaximizeBox = false; 
        editCustomArtifactTypeDialog.MinimumSize = new Size(400, 220);

        if (editCustomArtifactTypeDialog.ShowDialog() == DialogResult.OK)
        {
          customArtifactType = editCustomArtifactType.CustomArtifactType;
          this._customArtifactTypeManager.SaveCustomArtifactTypes();
        }
      }
    }

    public void ChangeThumbnail(PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType)
    {
      string thumbnailName = "thmb-" + customArtifactType.Id.ToString();
      foreach (Control control in this.CustomArtifactTypesGroup.Controls)
      {
        Common.ThumbnailControl thumbnail = control as Common.ThumbnailControl;
        if (thumbnail != null)
        {
          if (thumbnail.Name == thumbnailName)
          {
            thumbnail.Caption = customArtifactType.Name;
            thumbnail.Image = customArtifactType.Image;
            break;
          }
        }
      }
    }

    private void RemoveThumbnail(PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType)
    {
      this.LayoutManager.SuspendLayout();
      foreach (Control control in this.CustomArtifactTypesGroup.Controls)
      {
        Common.ThumbnailControl thumbnail = control as Common.ThumbnailControl;
        if (thumbnail != null)
        {
          PrireNor.PM.BusinessEntities.Common.CustomArtifactType test = (PrireNor.PM.BusinessEntities.Common.CustomArtifactType)thumbnail.Tag;
          if (test == customArtifactType)
          {
            this.CustomArtifactTypesGroup.Controls.Remove(thumbnail);
            break;
          }
        }
      }
      this.LayoutManager.ResumeLayout();
      this.LayoutManager.PerformLayout(true);
    }

    private void AddThumbnail(PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType)
    {
      Common.ThumbnailControl thumbnail = new Common.ThumbnailControl();
      thumbnail.Name = "thmb-" + customArtifactType.Id.ToString();
      thumbnail.Tag = customArtifactType;
      thumbnail.Caption = customArtifactType.Name;
      thumbnail.Image = customArtifactType.Image;
      thumbnail.Size = new Size(170, 170);
      thumbnail.CheckBoxVisible = true;
      this.CustomArtifactTypesGroup.Controls.Add(thumbnail);
    }

    private void ResetThumbnails()
    {
      this.CustomArtifactTypesGroup.Controls.Clear();
      foreach (PrireNor.PM.BusinessEntities.Common.CustomArtifactType customArtifactType in this._customArtifactTypeManager.CustomArtifactTypes)
      {
        this.AddThumbnail(customArtifactType);
      }
    }
    #endregion

    #region ================================================================ Windows Forms Designer Methods

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCustomArtifactTypesManager));
      this.CustomArtifactTypesGroup = new DevComponents.DotNetBar.Controls.GroupPanel();
      this.LayoutManager = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
      this.panelEx = new DevComponents.DotNetBar.PanelEx();
      this.pnlButtons = new DevComponents.DotNetBar.PanelEx();
      this.btnXClose = new DevComponents.DotNetBar.ButtonX();
      this.btnXImport = new DevComponents.DotNetBar.ButtonX();
      this.btnXExport = new DevComponents.DotNetBar.ButtonX();
      this.btnXDelete = new DevComponents.DotNetBar.ButtonX();
      this.btnXEdit = new DevComponents.DotNetBar.ButtonX();
      this.btnXNew = new DevComponents.DotNetBar.ButtonX();
      ((System.ComponentModel.ISupportInitialize)(this.LayoutManager)).BeginInit();
      this.panelEx.SuspendLayout();
      this.pnlButtons.SuspendLayout();
      this.SuspendLayout();
      // 
      // CustomArtifactTypesGroup
      // 
      resources.ApplyResources(this.CustomArtifactTypesGroup, "CustomArtifactTypesGroup");
      this.CustomArtifactTypesGroup.CanvasColor = System.Drawing.SystemColors.Control;
      this.CustomArtifactTypesGroup.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.CustomArtifactTypesGroup.Name = "CustomArtifactTypesGroup";
      this.CustomArtifactTypesGroup.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
      this.CustomArtifactTypesGroup.Style.BackColorGradientAngle = 90;
      this.CustomArtifactTypesGroup.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
      this.CustomArtifactTypesGroup.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.CustomArtifactTypesGroup.Style.BorderBottomWidth = 1;
      this.CustomArtifactTypesGroup.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
      this.CustomArtifactTypesGroup.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.CustomArtifactTypesGroup.Style.BorderLeftWidth = 1;
      this.CustomArtifactTypesGroup.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.CustomArtifactTypesGroup.Style.BorderRightWidth = 1;
      this.CustomArtifactTypesGroup.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.CustomArtifactTypesGroup.Style.BorderTopWidth = 1;
      this.CustomArtifactTypesGroup.Style.Class = "";
      this.CustomArtifactTypesGroup.Style.CornerDiameter = 4;
      this.CustomArtifactTypesGroup.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
      this.CustomArtifactTypesGroup.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
      this.CustomArtifactTypesGroup.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
      this.CustomArtifactTypesGroup.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
      this.CustomArtifactTypesGroup.StyleMouseDown.Class = "";
      this.CustomArtifactTypesGroup.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.CustomArtifactTypesGroup.StyleMouseOver.Class = "";
      this.CustomArtifactTypesGroup.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      // 
      // LayoutManager
      // 
      this.LayoutManager.ContainerControl = this.CustomArtifactTypesGroup;
      this.LayoutManager.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Near;
      this.LayoutManager.HorizontalGap = 10;
      this.LayoutManager.VerticalGap = 10;
      // 
      // panelEx
      // 
      this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
      this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelEx.Controls.Add(this.pnlButtons);
      this.panelEx.Controls.Add(this.CustomArtifactTypesGroup);
      resources.ApplyResources(this.panelEx, "panelEx");
      this.panelEx.Name = "panelEx";
      this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
      this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
      this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
      this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
      this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
      this.panelEx.Style.GradientAngle = 90;
      // 
      // pnlButtons
      // 
      this.pnlButtons.CanvasColor = System.Drawing.SystemColors.Control;
      this.pnlButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
      this.pnlButtons.Controls.Add(this.btnXClose);
      this.pnlButtons.Controls.Add(this.btnXImport);
      this.pnlButtons.Controls.Add(this.btnXExport);
      this.pnlButtons.Controls.Add(this.btnXDelete);
      this.pnlButtons.Controls.Add(this.btnXEdit);
      this.pnlButtons.Controls.Add(this.btnXNew);
      resources.ApplyResources(this.pnlButtons, "pnlButtons");
      this.pnlButtons.Name = "pnlButtons";
      this.pnlButtons.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.pnlButtons.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
      this.pnlButtons.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
      this.pnlButtons.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
      this.pnlButtons.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
      this.pnlButtons.Style.GradientAngle = 90;
      // 
      // btnXClose
      // 
      this.btnXClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXClose, "btnXClose");
      this.btnXClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnXClose.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.CloseWindow24;
      this.btnXClose.Name = "btnXClose";
      this.btnXClose.Click += new System.EventHandler(this.OnClose);
      // 
      // btnXImport
      // 
      this.btnXImport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXImport, "btnXImport");
      this.btnXImport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXImport.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ImportCustomArtifact24;
      this.btnXImport.Name = "btnXImport";
      this.btnXImport.Click += new System.EventHandler(this.ImportCustomArtifactType_Click);
      // 
      // btnXExport
      // 
      this.btnXExport.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXExport, "btnXExport");
      this.btnXExport.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXExport.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ExportCustomArtifacts24;
      this.btnXExport.Name = "btnXExport";
      this.btnXExport.Click += new System.EventHandler(this.ExportCustomArtifactType_Click);
      // 
      // btnXDelete
      // 
      this.btnXDelete.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXDelete, "btnXDelete");
      this.btnXDelete.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXDelete.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.DeleteCustomArtifact24;
      this.btnXDelete.Name = "btnXDelete";
      this.btnXDelete.Click += new System.EventHandler(this.DeleteCustomArtifactType_Click);
      // 
      // btnXEdit
      // 
      this.btnXEdit.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXEdit, "btnXEdit");
      this.btnXEdit.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXEdit.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.EditCustomArtifact24;
      this.btnXEdit.Name = "btnXEdit";
      this.btnXEdit.Click += new System.EventHandler(this.EditCustomArtifactType_Click);
      // 
      // btnXNew
      // 
      this.btnXNew.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
      resources.ApplyResources(this.btnXNew, "btnXNew");
      this.btnXNew.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
      this.btnXNew.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.AddCustomArtifact24;
      this.btnXNew.Name = "btnXNew";
      this.btnXNew.Click += new System.EventHandler(this.NewCustomArtifactType_Click);
      // 
      // FrmCustomArtifactTypesManager
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnXClose;
      this.Controls.Add(this.panelEx);
      this.DoubleBuffered = true;
      this.Name = "FrmCustomArtifactTypesManager";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Load += new System.EventHandler(this.OnLoad);
      ((System.ComponentModel.ISupportInitialize)(this.LayoutManager)).EndInit();
      this.panelEx.ResumeLayout(false);
      this.pnlButtons.ResumeLayout(false);
      this.ResumeLayout(false);

		}
    #endregion


  }
}
