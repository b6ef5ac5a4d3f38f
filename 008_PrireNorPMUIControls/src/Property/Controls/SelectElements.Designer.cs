namespace PrireNor.PM.UI.Controls.Property.Controls
{
    partial class SelectElements
    {
        /// <summary> 
        /// Variable del diseñador requerida.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinListView.UltraListView ulvOrigin;
        private DevComponents.DotNetBar.ButtonX btnBackAll;
        private DevComponents.DotNetBar.ButtonX btnGoAll;
        private DevComponents.DotNetBar.ButtonX btnBack;
        private DevComponents.DotNetBar.ButtonX btnGo;
        private DevComponents.DotNetBar.ButtonX btnDown;
        private DevComponents.DotNetBar.ButtonX btnUp;
        private Infragistics.Win.UltraWinListView.UltraListView ulvResult;
        private DevComponents.DotNetBar.LabelX ultraLabel2;
        private DevComponents.DotNetBar.LabelX ultraLabel1;
        private DevComponents.DotNetBar.ButtonX btnSort;
        private DevComponents.DotNetBar.TabControl tabControl;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel1;
        private DevComponents.DotNetBar.TabControlPanel tabControlPanel2;
        private DevComponents.DotNetBar.TabItem tiTasks;
        private Infragistics.Win.UltraWinListView.UltraListView ulTasks;

        /// <summary> 
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevComponents.DotNetBar.TabItem tiAllElements;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectElements));
            this.tabControlPanel1 = new DevComponents.DotNetBar.TabControlPanel();
            this.ulvOrigin = new Infragistics.Win.UltraWinListView.UltraListView();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.tabControl = new DevComponents.DotNetBar.TabControl();
            this.tabControlPanel2 = new DevComponents.DotNetBar.TabControlPanel();
            this.ulTasks = new Infragistics.Win.UltraWinListView.UltraListView();
            this.tiTasks = new DevComponents.DotNetBar.TabItem(this.components);
            this.btnSort = new DevComponents.DotNetBar.ButtonX();
            this.ultraLabel2 = new DevComponents.DotNetBar.LabelX();
            this.ultraLabel1 = new DevComponents.DotNetBar.LabelX();
            this.ulvResult = new Infragistics.Win.UltraWinListView.UltraListView();
            this.btnDown = new DevComponents.DotNetBar.ButtonX();
            this.btnUp = new DevComponents.DotNetBar.ButtonX();
            this.btnBackAll = new DevComponents.DotNetBar.ButtonX();
            this.btnGoAll = new DevComponents.DotNetBar.ButtonX();
            this.btnBack = new DevComponents.DotNetBar.ButtonX();
            this.btnGo = new DevComponents.DotNetBar.ButtonX();
            tiAllElements = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabControlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvOrigin)).BeginInit();
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabControlPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulTasks)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ulvResult)).BeginInit();
            this.SuspendLayout();
            // 
            // tiAllElements
            // 
            tiAllElements.AttachedControl = this.tabControlPanel1;
            tiAllElements.Name = "tiAllElements";
            resources.ApplyResources(tiAllElements, "tiAllElements");
            // 
            // tabControlPanel1
            // 
            this.tabControlPanel1.AccessibleDescription = null;
            this.tabControlPanel1.AccessibleName = null;
            resources.ApplyResources(this.tabControlPanel1, "tabControlPanel1");
            this.tabControlPanel1.Controls.Add(this.ulvOrigin);
            this.tabControlPanel1.Font = null;
            this.tabControlPanel1.Name = "tabControlPanel1";
            this.tabControlPanel1.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
            this.tabControlPanel1.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(188)))), ((int)(((byte)(227)))));
            this.tabControlPanel1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel1.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel1.Style.GradientAngle = 90;
            this.tabControlPanel1.TabItem = tiAllElements;
            // 
            // ulvOrigin
            // 
            this.ulvOrigin.AccessibleDescription = null;
            this.ulvOrigin.AccessibleName = null;
            resources.ApplyResources(this.ulvOrigin, "ulvOrigin");
            this.ulvOrigin.BackgroundImage = null;
            this.ulvOrigin.Font = null;
            this.ulvOrigin.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvOrigin.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.ulvOrigin.Name = "ulvOrigin";
            this.ulvOrigin.ScrollBarLook.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            this.ulvOrigin.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvOrigin.ViewSettingsList.MultiColumn = false;
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            // 
            // 
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx.Controls.Add(this.tabControl);
            this.panelEx.Controls.Add(this.btnSort);
            this.panelEx.Controls.Add(this.ultraLabel2);
            this.panelEx.Controls.Add(this.ultraLabel1);
            this.panelEx.Controls.Add(this.ulvResult);
            this.panelEx.Controls.Add(this.btnDown);
            this.panelEx.Controls.Add(this.btnUp);
            this.panelEx.Controls.Add(this.btnBackAll);
            this.panelEx.Controls.Add(this.btnGoAll);
            this.panelEx.Controls.Add(this.btnBack);
            this.panelEx.Controls.Add(this.btnGo);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // tabControl
            // 
            this.tabControl.AccessibleDescription = null;
            this.tabControl.AccessibleName = null;
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.BackColor = System.Drawing.Color.Transparent;
            this.tabControl.BackgroundImage = null;
            this.tabControl.CanReorderTabs = true;
            this.tabControl.Controls.Add(this.tabControlPanel2);
            this.tabControl.Controls.Add(this.tabControlPanel1);
            this.tabControl.Font = null;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl.SelectedTabIndex = 1;
            this.tabControl.Style = DevComponents.DotNetBar.eTabStripStyle.Office2007Dock;
            this.tabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl.Tabs.Add(tiAllElements);
            this.tabControl.Tabs.Add(this.tiTasks);
            this.tabControl.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.tabControl1_SelectedTabChanged);
            // 
            // tabControlPanel2
            // 
            this.tabControlPanel2.AccessibleDescription = null;
            this.tabControlPanel2.AccessibleName = null;
            resources.ApplyResources(this.tabControlPanel2, "tabControlPanel2");
            this.tabControlPanel2.Controls.Add(this.ulTasks);
            this.tabControlPanel2.Font = null;
            this.tabControlPanel2.Name = "tabControlPanel2";
            this.tabControlPanel2.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(253)))), ((int)(((byte)(254)))));
            this.tabControlPanel2.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(188)))), ((int)(((byte)(227)))));
            this.tabControlPanel2.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabControlPanel2.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(165)))), ((int)(((byte)(199)))));
            this.tabControlPanel2.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabControlPanel2.Style.GradientAngle = 90;
            this.tabControlPanel2.TabItem = this.tiTasks;
            // 
            // ulTasks
            // 
            this.ulTasks.AccessibleDescription = null;
            this.ulTasks.AccessibleName = null;
            resources.ApplyResources(this.ulTasks, "ulTasks");
            this.ulTasks.BackgroundImage = null;
            this.ulTasks.Font = null;
            this.ulTasks.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulTasks.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.True;
            this.ulTasks.Name = "ulTasks";
            this.ulTasks.ScrollBarLook.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            this.ulTasks.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulTasks.ViewSettingsList.MultiColumn = false;
            // 
            // tiTasks
            // 
            this.tiTasks.AttachedControl = this.tabControlPanel2;
            this.tiTasks.Name = "tiTasks";
            resources.ApplyResources(this.tiTasks, "tiTasks");
            // 
            // btnSort
            // 
            this.btnSort.AccessibleDescription = null;
            this.btnSort.AccessibleName = null;
            this.btnSort.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnSort, "btnSort");
            this.btnSort.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSort.CommandParameter = null;
            this.btnSort.Font = null;
            this.btnSort.Image = ((System.Drawing.Image)(resources.GetObject("btnSort.Image")));
            this.btnSort.Name = "btnSort";
            this.btnSort.Click += new System.EventHandler(this.btnSort_Click);
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.AccessibleDescription = null;
            this.ultraLabel2.AccessibleName = null;
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.BackgroundImage = null;
            // 
            // 
            // 
            this.ultraLabel2.BackgroundStyle.Class = "";
            this.ultraLabel2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ultraLabel2.CommandParameter = null;
            this.ultraLabel2.Font = null;
            this.ultraLabel2.Name = "ultraLabel2";
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AccessibleDescription = null;
            this.ultraLabel1.AccessibleName = null;
            resources.ApplyResources(this.ultraLabel1, "ultraLabel1");
            this.ultraLabel1.BackgroundImage = null;
            // 
            // 
            // 
            this.ultraLabel1.BackgroundStyle.Class = "";
            this.ultraLabel1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ultraLabel1.CommandParameter = null;
            this.ultraLabel1.Font = null;
            this.ultraLabel1.Name = "ultraLabel1";
            // 
            // ulvResult
            // 
            this.ulvResult.AccessibleDescription = null;
            this.ulvResult.AccessibleName = null;
            resources.ApplyResources(this.ulvResult, "ulvResult");
            this.ulvResult.BackgroundImage = null;
            this.ulvResult.Font = null;
            this.ulvResult.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvResult.MainColumn.AllowSorting = Infragistics.Win.DefaultableBoolean.False;
            this.ulvResult.Name = "ulvResult";
            this.ulvResult.ScrollBarLook.ViewStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarViewStyle.Office2007;
            this.ulvResult.View = Infragistics.Win.UltraWinListView.UltraListViewStyle.Details;
            this.ulvResult.ViewSettingsList.MultiColumn = false;
            // 
            // btnDown
            // 
            this.btnDown.AccessibleDescription = null;
            this.btnDown.AccessibleName = null;
            this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnDown.CommandParameter = null;
            this.btnDown.Font = null;
            this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
            this.btnDown.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnDown.Name = "btnDown";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleDescription = null;
            this.btnUp.AccessibleName = null;
            this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnUp.CommandParameter = null;
            this.btnUp.Font = null;
            this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
            this.btnUp.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.btnUp.Name = "btnUp";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnBackAll
            // 
            this.btnBackAll.AccessibleDescription = null;
            this.btnBackAll.AccessibleName = null;
            this.btnBackAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnBackAll, "btnBackAll");
            this.btnBackAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBackAll.CommandParameter = null;
            this.btnBackAll.Font = null;
            this.btnBackAll.Name = "btnBackAll";
            this.btnBackAll.Click += new System.EventHandler(this.btnBackAll_Click);
            // 
            // btnGoAll
            // 
            this.btnGoAll.AccessibleDescription = null;
            this.btnGoAll.AccessibleName = null;
            this.btnGoAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnGoAll, "btnGoAll");
            this.btnGoAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnGoAll.CommandParameter = null;
            this.btnGoAll.Font = null;
            this.btnGoAll.Name = "btnGoAll";
            this.btnGoAll.Click += new System.EventHandler(this.btnGoAll_Click);
            // 
            // btnBack
            // 
            this.btnBack.AccessibleDescription = null;
            this.btnBack.AccessibleName = null;
            this.btnBack.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnBack, "btnBack");
            this.btnBack.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnBack.CommandParameter = null;
            this.btnBack.Font = null;
            this.btnBack.Name = "btnBack";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnGo
            // 
            this.btnGo.AccessibleDescription = null;
            this.btnGo.AccessibleName = null;
            this.btnGo.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnGo, "btnGo");
            this.btnGo.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnGo.CommandParameter = null;
            this.btnGo.Font = null;
            this.btnGo.Name = "btnGo";
            this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
            // 
            // SelectElements
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Name = "SelectElements";
            this.tabControlPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvOrigin)).EndInit();
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabControlPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulTasks)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ulvResult)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion


    }
} 
